/*
 * Three system modes with explicit values: release is 0 and the default, rc is 1, test is 2.
 */
namespace WebApp.Interfaces
{
    public enum SystemModus
    {
        release = 0,
        rc = 1,
        test = 2
    }
}
