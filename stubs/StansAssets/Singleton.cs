// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton<T>: one instance per install of the stand-ins.
namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		static T s_instance;
		static int s_generation;

		public static T Instance
		{
			get
			{
				if (s_instance == null || s_generation != StandIns.Generation)
				{
					s_instance = new T();
					s_generation = StandIns.Generation;
				}
				return s_instance;
			}
		}

		public static T instance { get { return Instance; } }
	}
}
