/*
 * Holds a static flag that the preview launcher sets when play mode starts a preview.
 */
namespace GartaTixWASM
{
    public static class WXRuntimeExtEnvDef
    {
        public static bool IsPreviewing;
    }
}
