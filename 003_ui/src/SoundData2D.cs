/*
 * Tracks one 2D sound played through a CriAtomExPlayer. update runs the volume fade and pumps the
 * player, and once playback ends or errors it calls release, which disposes the player.
 */
using UnityEngine;

public class SoundData2D : SoundDataBase
{
    public CriAtomExPlayer player;
    protected float volume = 1.0f;

    public float vol
    {
        get{ return volume; }
        // Setting vol pushes the value to the player straight away, so the player must not be
        // null.
        set { volume = value; player.SetVolume(volume); }
    }

    #region override
    public override void release()
    {
        base.release();
        if (player != null)
        {
            player.Dispose();
            player = null;
        }
        // Restores the default volume of 1.0 after the player is gone.
        volume = 1.0f;
    }

    public override void update(float time)
    {
        if (isValid() == false) return;
        
        // After release the player is null, so isValid is false and later update calls return at
        // the first check.
        if (isEnd())
        {
            release();
            return;
        }
        
        // 音量を徐々にかえる
        if( fade.isEnd() == false )
        {
            fade.update( time );
            vol = fade.getValue();
        }

        // 再生中は更新を呼ぶ（必須）
        if( player.GetStatus() == CriAtomExPlayer.Status.Playing )
        {
			player.UpdateAll();
        }
    }

    public override bool isValid()
    {
        return !(null == player || player.GetStatus() == (CriAtomExPlayer.Status.Error));
    }

    public override bool isEnd()
    {
        return !(isValid() && player.GetStatus() != (CriAtomExPlayer.Status.PlayEnd));
    }
    #endregion
}
