/*
 * Base payload type whose Copy does nothing until a subclass overrides it.
 */
namespace ComponentBase
{
	public class Data
	{
		public virtual void Copy(Data data)
		{ }
	}
}
