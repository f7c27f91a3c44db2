using SolneDex;

/// <summary>
/// Gives every service type a typed static Instance: the live component of that type.
/// </summary>
public static class SystemServiceInstance
{
    extension<T>(T) where T : SystemService
    {
        public static T Instance
        {
            get { return SingletonMonoBehavior<T>.Instance; }
        }
    }
}
