/*
 * Writes comma-separated rows to a single file through static state. Init opens the file, writes
 * the header row and fixes the column count that every Log call must match, and Close releases the
 * file.
 */
using System.IO;

public class CSVLogger {

	private static string _fileName = null;
	private static StreamWriter _sw;
	private static bool _isOpen = false;
	private static int _fields = 0;
	
	public static bool Init(string[] headers, string fileName = @"C:\Users\Public\AmbushCSV.log") {
		if (_isOpen && fileName == _fileName) return true;
		if (_isOpen) Close();
		try { _sw = new StreamWriter(fileName, false); } catch (System.Exception) { return false; }
		_sw.AutoFlush = true;
		_fileName = fileName;
		_fields = headers.Length;
		_isOpen = true;
		return Log(headers);
	}

	public static bool Log(params string[] data)
	{
		if (!_isOpen || data == null || data.Length != _fields) return false;
		// A field holding a comma or a quote is wrapped in quotes with its inner quotes doubled,
		// so a,"b is written as "a,""b".
		_sw.WriteLine(string.Join(",", System.Array.ConvertAll(data, f => f != null && (f.Contains(",") || f.Contains("\"")) ? "\"" + f.Replace("\"", "\"\"") + "\"" : f)));
		return true;
	}

	public static void Close() {
		if (!_isOpen) return;
		_sw.Close();
		_isOpen = false;
	}
}
