// Stand-in for the Boo runtime library (Boo.Lang): the unboxing helpers and the duck-typing marker
// that src/ uses.
namespace Boo.Lang
{
	public class DuckTypedAttribute : System.Attribute { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool UnboxBoolean(object value) => (bool)value;
		public static int UnboxInt32(object value) => (int)value;
	}
}
