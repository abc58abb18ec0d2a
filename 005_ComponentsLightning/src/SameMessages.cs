/*
 * Pairs one input message with one matching output message for the scheduler.
 */
namespace ComponentsLightning;

internal class SameMessages(InputMessage input, OutputMessage output)
{
    public InputMessage input = input;
    public OutputMessage output = output;
}
