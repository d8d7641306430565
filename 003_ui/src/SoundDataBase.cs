/// <summary>
/// Base record for a playing sound. It reports invalid and ended by default, and release resets the
/// fade Lerp.
/// </summary>
public class SoundDataBase
{
    public int id;
    public Sound.SOUND_CATEGORY category;
    public CriAtomExPlayback playback;
    public Lerp fade;
    public string play_acb_name;

    public virtual void release()
    {
        fade.reset();
    }

    public virtual void update(float time) { }

    public virtual bool isValid() { return false; }
    public virtual bool isEnd() { return true; }
}
