/*
 * Base message holding a condition flag, a Data payload and its owning component; Work and
 * CalculateCondition default to no-ops.
 */
namespace ComponentBase
{
	public class Message
	{
		public bool Condition;
		public Data Data;
		public Component Component;

		public Message(Component component)
		{
			Condition = false;
			Data = new Data();
			Component = component;
		}

		public virtual void Work()
		{ }

		public virtual bool CalculateCondition()
		{
			return false;
		}
	}
}
