/*
 * Message that receives data, with Read as an empty overridable hook.
 */
namespace ComponentBase
{
	public class InputMessage : Message
	{
		public InputMessage(Component component) :
			base(component)
		{ }

		public virtual void Read()
		{ }
	}
}
