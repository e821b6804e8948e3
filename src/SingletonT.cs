/*
 * Creates one shared T per type argument on the first read of Singleton and returns it after that;
 * for a non-nullable value type the null check never holds, so its zero value is returned.
 */
using System;
public class SingletonT<T> where T : new()
{
    private static T m_singleton;
    public static T Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                if (default(T) != null)
                {
                    m_singleton = default(T);
                }
                else
                {
                    m_singleton = Activator.CreateInstance<T>();
                }
            }
            return m_singleton;
        }
    }
}
