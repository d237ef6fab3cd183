// Stand-in for the Unity native zip plugin's ZipUtil (global namespace), over System.IO.Compression:
// Unzip(zipFilePath, location) creates the folder and extracts every entry into it, overwriting files
// that are already there. A missing or broken archive throws.
using System.IO;
using System.IO.Compression;

public static class ZipUtil
{
    public static void Unzip(string zipFilePath, string location)
    {
        Directory.CreateDirectory(location);
        ZipFile.ExtractToDirectory(zipFilePath, location, true);
    }
}
