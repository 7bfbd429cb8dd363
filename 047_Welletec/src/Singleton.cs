/*
 * Lazily creates one shared instance of T per closed generic type, using a lock with a repeated
 * null check and a parameterless constructor found by reflection.
 */
using System;
using System.Reflection;

namespace Welletec
{
	public class Singleton<T>
		where T : class
	{
		private static readonly object _Locker;
		private static T _Instance;

		static Singleton()
		{
			_Locker = new object();
		}

		protected Singleton()
		{
		}

		public static T Instance
		{
			get
			{
				if (_Instance == null)
				{
					lock (_Locker)
					{
						// Re-checked inside the lock so two threads that both passed the outer
						// check cannot each create an instance.
						if (_Instance == null)
						{
							T instance = CreateInstance();
							_Instance = instance;

							return instance;
						}
					}
				}

				return _Instance;
			}
		}

		private static T CreateInstance()
		{
			// A non-public parameterless constructor is tried before a public one; if neither
			// exists, null is returned and the next access tries again.
			ConstructorInfo constructor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
				new Type[0], new ParameterModifier[0]);
			if (constructor == null)
				constructor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[0],
					new ParameterModifier[0]);

			if (constructor != null)
				return (T) constructor.Invoke(null);

			return null;
		}
	}
}
