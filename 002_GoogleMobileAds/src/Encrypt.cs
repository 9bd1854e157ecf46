/*
 * Reversible text cipher for one context ("account", "communication", "Cloudstore"): AES with a key
 * derived from the context name by SHA-256, so both ends and every run share it. A fresh random IV
 * is put in front of each cipher text, and the whole is written as base64, safe inside JSON and an
 * HTTP body. HashData gives the SHA-256 of a text as lower-case hex. Each CreateInstance makes a
 * new object; DestroyInstance frees it. Plain System only: the server stand-in compiles this file.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Encrypt
{
	private Aes _aes;

	public static Encrypt CreateInstance(string context)
	{
		Encrypt encrypt = new Encrypt();
		encrypt._aes = Aes.Create();
		encrypt._aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(context));
		return encrypt;
	}

	public void DestroyInstance()
	{
		_aes.Dispose();
	}

	public string EncryptString(string text)
	{
		byte[] iv = RandomNumberGenerator.GetBytes(16);
		byte[] data = _aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
		byte[] all = new byte[iv.Length + data.Length];
		iv.CopyTo(all, 0);
		data.CopyTo(all, iv.Length);
		return Convert.ToBase64String(all);
	}

	// Null when the text is not a cipher text of this context.
	public string DecryptString(string text)
	{
		try
		{
			byte[] all = Convert.FromBase64String(text.Trim());
			return Encoding.UTF8.GetString(_aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
		}
		catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
		{
			return null;
		}
	}

	public string HashData(string text)
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}
}
