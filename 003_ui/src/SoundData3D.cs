/*
 * Tracks one 3D sound through a CriAtomSource component. Each update applies the fade to the
 * source volume, and the component is destroyed once playback ends or errors.
 */
using UnityEngine;

public class SoundData3D : SoundDataBase
{
    public CriAtomSource source;

    public GameObject gameObject
    {
        // Only usable before release, which sets source to null.
        get { return source.gameObject; }
    }

    public float vol
    {
        get { return source.volume; }
        set { source.volume = value; }
    }

    #region override
    public override void release()
    {
        base.release();
        // Destroys only the CriAtomSource component; the GameObject it sits on is left in place.
        MonoBehaviour.Destroy( source );
        source = null;
    }

    public override void update(float time)
    {
        if (isValid() == false) return;
        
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
    }
    
    public override bool isValid()
    {
        return !(null == source || source.status == (CriAtomSource.Status.Error));
    }
    
    public override bool isEnd()
    {
        // True when the source is missing, in error, or has reached PlayEnd.
        return !(isValid() && source.status != (CriAtomSource.Status.PlayEnd));
    }
    #endregion
}
