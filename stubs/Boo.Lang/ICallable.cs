// Stands in for Boo.Lang.ICallable of the Boo runtime (UnityScript's callable interface).
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
