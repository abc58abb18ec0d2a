/*
 * Pairs an input message with an output message whose data types match; the constructor rejects
 * null for either side.
 */
using System;

namespace ComponentBase
{
    internal class SameMessages
    {
        public readonly InputMessage Input;
        public readonly OutputMessage Output;

        public SameMessages(InputMessage input, OutputMessage output)
        {
            Input = input ?? throw new ArgumentNullException(nameof(input));
            Output = output ?? throw new ArgumentNullException(nameof(output));
        }
    }
}
