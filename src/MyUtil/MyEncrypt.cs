/*
 * Converts strings and numbers to encrypted strings and back, using one shared AESENC.AES
 * instance. The instance is initialized with KEY on the first Encrypt or Decrypt call, and _init
 * makes later calls skip that step. Numeric overloads encrypt the ToString text, and the Decrypt*
 * variants parse the decrypted text back.
 */
using UnityEngine;

namespace MyUtil {
	public static class MyEncrypt {
		// 암호화 과정 + 복호화 과정
		private static AESENC.AES aes = new AESENC.AES();
		private static string KEY = "PLACEHOLDER_KEY_";
		private static bool _init = false;

		private static void Init(){
			aes.Init256(KEY);
			_init = true;
		}

		public static string Encrypt(string Input){
			if (_init == false) {
				Init();
			}
			return aes.AESEncrypt256(Input);
		}

		public static string Encrypt(int Input){
			return Encrypt(Input.ToString());
		}

		public static string Encrypt(float Input){
			return Encrypt(Input.ToString());
		}

		public static string Encrypt(double Input){
			return Encrypt(Input.ToString());
		}

		public static string Encrypt(long Input){
			return Encrypt(Input.ToString());
		}

		public static string Decrypt(string Input){
			if (_init == false) {
				Init();
			}
			return aes.AESDecrypt256(Input);
		}

		/// <summary>
		/// int.Parse throws FormatException if the decrypted text is not an integer. The long,
		/// float and double variants behave the same way for their types.
		/// </summary>
		public static int DecryptInt(string Input){
			return int.Parse(Decrypt(Input));
		}

		public static long DecryptLong(string Input){
			return long.Parse(Decrypt(Input));
		}

		/// <summary>
		/// The round trip depends on ToString in Encrypt and Parse here using the same culture's
		/// number format.
		/// </summary>
		public static float DecryptFloat(string Input){
			return float.Parse(Decrypt(Input));
		}

		public static double DecryptDouble(string Input){
			return double.Parse(Decrypt(Input));
		}
	}
}
