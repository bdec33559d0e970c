/*
 * Platform contract that returns the app's version and build numbers as strings.
 */
namespace AppColegio
{
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
        string GetBuildNumber();
    }
}
