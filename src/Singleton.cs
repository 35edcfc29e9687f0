/************************************************
 * 泛型单态
 * 调用方法:
 * 1. 父类，继承这个Singleton<T>基类型 
 * 2. 子类调用之时通过父类的Instance就可以直接使用为单态的实现
 * 
 * 注：T（泛型）必须提供无参的构造函数，
 * 否则不能够通过System.Activator.CreateInstance更改创建类型
 *
 * 示例：
 * 
 * public class SingletonClassDemo : Singleton<SingletonClassDemo>
 *{
 *    public void Talk()
 *    {
 *    }
 *}
 * *********************************************/
public class Singleton<T> where T : new()
{
    public Singleton() { }
    /// <summary>
    /// The nested class has an explicit static constructor, so the instance is created on first
    /// access to Instance. The runtime runs that initialiser only once, even across threads.
    /// </summary>
    public static T Instance
    {
        get
        {
            // 由CLR保证线程安全 在第一次初始化之后使用静态构造函数保证单例
            return SingletonCreator.instance;
        }
    }
    private class SingletonCreator
    {
        static SingletonCreator() { }
        internal static readonly T instance = System.Activator.CreateInstance<T>();

    }
}
