/*
 * Holds the game's version numbers, title and company as constants, and formats the version as
 * dot-separated text.
 */
namespace Assets.Scripts.VersionEditor
{
	public static class VersionInformation
	{
		public const int Major = 1;
		public const int Minor = 0;
		public const int Revision = 0;
		public const string Build = "";
		public const string Title = "ZombieSlam";
		public const string Company = "GalriNix";	   
		
        public static string ToString()
        {
             // With these constants this yields "1.0.0.", since the fourth slot is always empty.
             return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Revision, string.Empty);
        }
	 
	}
  
}
