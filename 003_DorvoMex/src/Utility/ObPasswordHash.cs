/*
 * Hashes the password salted with the lowercased user name, then hashes that with the uppercased
 * name and a nonce; each SHA-256 stage yields Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DorvoMex.Utility
{
	public class ObPasswordHash
	{
		public static string ComputePasswordHash(string userName, string password, string nonce)
		{
			var passwordHash = ComputeHash(password + "|" + userName.ToLower());
			var concat = userName.ToUpper() + "|" + passwordHash + "|" + nonce;
			var responseDigest = ComputeHash(concat);
			return responseDigest;
		}

		private static string ComputeHash(string plainText)
		{
			var sha256Managed = new SHA256Managed();

			var textToBytes = Encoding.UTF8.GetBytes(plainText);

			var getHash = sha256Managed.ComputeHash(textToBytes);

			// 32 hash bytes always encode to 44 Base64 characters.
			var base64String = Convert.ToBase64String(getHash);

			return base64String;
		}
	}
}
