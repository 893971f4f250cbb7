/*
 * Starts an external process with no window and with its standard streams redirected. shellp
 * returns the running Process to the caller, while shell reads all standard output and waits for
 * exit before it returns that text.
 */
using System.Diagnostics;
public class Shell : UnityEngine.MonoBehaviour {
	public static Process shellp(string filename, string arguments)
	{
		Process p = new Process();
		p.StartInfo.Arguments = arguments;
		p.StartInfo.CreateNoWindow = true;
		p.StartInfo.UseShellExecute = false;
		p.StartInfo.RedirectStandardOutput = true;
		p.StartInfo.RedirectStandardInput = true;
		p.StartInfo.RedirectStandardError = true;
		p.StartInfo.FileName = filename;
		p.Start();
		
		return p;
	}
	
	public static string shell(string filename, string arguments)
	{
		using Process p = shellp(filename, arguments);
		string o = p.StandardOutput.ReadToEnd();       
		p.WaitForExit();
		
		return o;
	}
}
