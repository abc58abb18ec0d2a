namespace Brarovo.Front.Api.TordeNo.Common
{
    /// <summary>
    /// Names of the shared objects of one mailbox, the same on the creating and the opening side.
    /// </summary>
    public static class NamedObjectsConstants
    {
        private const string GlobalPrefix = @"Global\";

        /// <summary>
        /// In agent mode the programs run in different sessions, so the names are global.
        /// </summary>
        public static string CreateName(string mailBoxName, bool isAgentModeEnabled, NamedObjects namedObject)
        {
            return $"{(isAgentModeEnabled ? GlobalPrefix : string.Empty)}{mailBoxName}{namedObject}";
        }
    }
}
