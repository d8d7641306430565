/// <summary>
/// シーン制御クラスシングルトン.
/// </summary>
public class TSceneBaseBehaviourSingleton<T> : SceneBaseBehaviour where T : SceneBaseBehaviour
{
    protected static T m_instance;
    public static T Instance
    {
        get { return m_instance; }
    }

	protected override void Awake()
	{
        // Registering before base.Awake lets code run from the base Awake already see Instance.
        m_instance = this as T;
        base.Awake();
	}

    protected override void OnDestroy()
    {
        // A newer scene instance that woke earlier stays registered when an older one is
        // destroyed.
        if( m_instance == this as T )
        {
            m_instance = null;
        }
        base.OnDestroy();
    }
}
