// Stand-in for the job server's SDK: constants shared by the modules.
namespace OBREZA.JobServer.Abstract
{
    public static class Utils
    {
        public const char DirChar_Unix = '/';
    }
}
