/*
 * Holds a terminal list result: an error flag and a sequence of terminals, each with an enabled
 * state, code and name.
 */
using System.Collections.Generic;

namespace CommandProcessorComponent.Services
{
    public class TerminalResponse
    {
        public bool error { get; set; }
        public IEnumerable<Terminal> data { get; set; }
    }

    public class Terminal
    {
        public bool enabled { get; set; }
        public string code { get; set; }
        public string name { get; set; }
    }
}
