/*
 * Creates one shared T lazily on the first Instance read, under a lock, and Depose clears it so
 * the next read builds a new one.
 */
namespace Util
{
    public class Singleton<T> where T : new()
    {
        protected Singleton()
        {
            Init();
        }
        protected virtual void Init()
        {

        }
        protected static T _instance = default(T);
        private static object _objLock = new object();
        public static void Depose()
        {
            _instance = default(T);
        }
        public static T Instance
        {
            get
            {
                // The check runs outside the lock for speed and again inside it, so two racing
                // threads construct only one T.
                if (_instance == null)
                {
                    lock (_objLock)
                    {
                        if (_instance == null)
                            _instance = new T();
                    }

                }
                return _instance;
            }
        }
    }
}
