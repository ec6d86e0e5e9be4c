// Stand-in for the maker's runtime (VALRELIO.Runtime), which can't be had here: only the members
// that the trust-management code calls.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace VALRELIO.Runtime.Biz.Service
{
    /// <summary>
    /// 服务工厂：返回已加载程序集中实现 T 的唯一非抽象类的实例（每个类型一个）
    /// </summary>
    public static class ServiceFactory
    {
        private static readonly ConcurrentDictionary<Type, object> _services = new ConcurrentDictionary<Type, object>();

        public static T GetService<T>()
        {
            return (T)_services.GetOrAdd(typeof(T), t =>
            {
                Type impl = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic)
                    .SelectMany(LoadableTypes)
                    .Single(c => c.IsClass && !c.IsAbstract && t.IsAssignableFrom(c));
                return Activator.CreateInstance(impl);
            });
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
