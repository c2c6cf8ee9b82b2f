/// <summary>
/// Lazy singleton per logger type. T is the concrete logger, so each platform keeps its own
/// _instance.
/// </summary>
public class PlatformLoggerBase<T>:PlatformLoggerBaseObject //base class for logging based on Platforms in a game
where T : PlatformLoggerBaseObject, new()
{
    private static T _instance;                                             ///< For __ singleton object __  

    public PlatformLoggerBase() {
    }

    //-------------------------------------------------------------------
    // Properties
    //-------------------------------------------------------------------
    private static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GenerateInstance();
            }
            return _instance;
        }
    }

    //-------------------------------------------------------------------
    // Public Methods
    //-------------------------------------------------------------------
    public static void Init()
    {
        // Building the instance is what subscribes it to Analytics, so a logger receives nothing
        // until Init or Instance runs.
        GenerateInstance();
    }

    //-------------------------------------------------------------------
    // Private methods
    //-------------------------------------------------------------------
    private static T Instantiate()
    {
        return new T();
    }

    private static void GenerateInstance()                                  ///<checks whether the singleton object exists. If not, _instance is created by calling function Instantiate
    {
        // Not thread-safe; expected to be called from the main thread.
        if (_instance == null)
        {
            _instance = Instantiate();
        }
    }
}
