/*
 * Carries one content string that the constructor sets to empty; Copy overwrites it from another
 * MailHealthResultContent instance.
 */
namespace InterComponentContracts.Datas
{
    public class MailHealthResultContent : ComponentBase.Data
    {
        public string content;

        public MailHealthResultContent()
        {
            this.content = string.Empty;
        }

        public override void Copy(ComponentBase.Data data)
        {
            this.content = ((MailHealthResultContent)data).content;
        }
    }
}
