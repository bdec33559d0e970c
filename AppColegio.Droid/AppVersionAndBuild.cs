using Xamarin.Forms;

[assembly: Dependency(typeof(AppColegio.Droid.AppVersionAndBuild))]

namespace AppColegio.Droid
{
    /// <summary>
    /// Both values come from the installed package, i.e. the manifest's versionName and
    /// versionCode.
    /// </summary>
    class AppVersionAndBuild : IAppVersionAndBuild
    {
        public string GetVersionNumber()
        {
            var context = Forms.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public string GetBuildNumber()
        {
            var context = Forms.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
        }
    }
}
