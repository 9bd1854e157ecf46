using System.IO;

public class CSVLogger {

	private static string _fileName = null;
	private static StreamWriter _sw;
	private static bool _isOpen = false;
	private static int _fields = 0;
	
	public static bool Init(string[] headers, string fileName = @"C:\Users\Public\AmbushCSV.log") {

		return false;
	}

	public static bool Log(string[] data)
	{
		return false;
	}

	public static void Close() {
		_sw.Close();
	}
}
