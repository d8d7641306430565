/// <summary>
/// Lazily creates one shared T when Instance is read. getInstance returns null until then, and
/// delete drops the instance so the next Instance read makes a new one.
/// </summary>
public class TSingleton<T> where T : class, new()
{
    protected static T m_instance;

    public static T Instance
    {
        get
        {
            if( m_instance == null )
            {
                m_instance = new T();
            }
            return m_instance;
        }
    }
    public static T getInstance
    {
        get
        {
            return m_instance;
        }
    }

    public static void delete()
    {
        m_instance = null;
    }
}
