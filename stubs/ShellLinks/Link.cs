// Stand-in for the shell-link library, which cannot be had here: on this host a shell link is a
// symbolic link. Called members only.
using System.IO;
using System.Runtime.InteropServices;

namespace ShellLinks
{
	public class Link
	{
		[DllImport("libc", SetLastError = true)]
		static extern int symlink(string target, string linkpath);

		[DllImport("libc", SetLastError = true)]
		static extern int unlink(string path);

		/// <summary>Whether a link (or anything else) named name stands in folder.</summary>
		public static bool Exists(string folder, string name)
		{
			string path = Path.Combine(folder, name);
			return File.Exists(path) || Directory.Exists(path);
		}

		/// <summary>
		/// Makes the link name in folder point at target; with overwrite an existing link is
		/// replaced. The paths go to the C library, so backslashes become slashes.
		/// </summary>
		public static bool Update(string folder, string target, string name, bool overwrite)
		{
			string path = Native(Path.Combine(folder, name));
			if (overwrite && Exists(folder, name))
				unlink(path);
			return symlink(Native(target), path) == 0;
		}

		static string Native(string path)
		{
			return path.Replace('\\', '/');
		}
	}
}
