/*
 * Process-wide holder for the front settings; it is null until something assigns it.
 */
namespace FrontLightning.Common.Configs
{
    public static class CalvaraSettings
    {
        public static IFrontSettings Settings { get; set; }
    }
}
