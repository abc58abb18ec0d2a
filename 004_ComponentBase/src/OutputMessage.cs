/*
 * Message that supplies data, with Write as an empty overridable hook.
 */
namespace ComponentBase
{
	public class OutputMessage : Message
	{
		public OutputMessage(Component component) :
			base(component)
		{ }

		public virtual void Write()
		{ }
	}
}
