/*
 * Keeps one SaveDataGlobal in memory for the whole game and saves it as a single file under
 * Application.persistentDataPath. Awake loads the main file. If that fails it tries the backup
 * file, and if that also fails it starts from fresh data. Callers read and change the object
 * through GetCurrentSaveData, then call ExecSave to write it. A save serializes with JsonUtility,
 * writes a temporary file and reads it back, then moves the old main file into the backup slot and
 * the temporary file into the main slot. The AES helpers build the payload used when EnableEncrypt
 * is on, with a fresh random IV stored at the front of each file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// セーブ用クラス
/// </summary>
public class SaveDataManager : SingletonMonoBehaviour<SaveDataManager>
{
	//暗号化用のパスワード等
	private static readonly string EncryptKey = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
	/// <summary>
	/// Sixteen alphanumeric characters become sixteen UTF-8 bytes, which is the 128-bit IV that CBC
	/// mode needs with BlockSize 128.
	/// </summary>
	private static readonly int EncryptPasswordCount = 16;
	private static readonly string PasswordChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
	private static readonly int PasswordCharsLength = PasswordChars.Length;
	private static readonly string SavePathExtension = ".nyan";
	private static readonly string SavePathExtensionAddBackup = "_backup";
	/// <summary>
	/// Both paths stay empty until Awake fills them, so loading and saving depend on Awake having
	/// run first.
	/// </summary>
	private static string SavePathGlobal = string.Empty;
	private static string SavePathGlobal_BK = string.Empty;
	/// <summary>
	/// This must have the same value when a file is read as when it was written, because the two
	/// modes lay out the file differently.
	/// </summary>
	private static readonly bool EnableEncrypt = false;

	/// <summary>
	/// 現在使用しているセーブデータ
	/// </summary>
	SaveDataGlobal _currentSaveData = new SaveDataGlobal();

	/// <summary>
	/// セーブデータ取得
	/// </summary>
	/// <returns></returns>
	static public SaveDataGlobal GetCurrentSaveData()
	{
		// Instance tries FindObjectOfType when nothing is cached and logs a warning if it still
		// finds nothing; this method then returns null, so callers must check.
		if(SingletonMonoBehaviour<SaveDataManager>.Instance)
		{
			return SingletonMonoBehaviour<SaveDataManager>.Instance._currentSaveData;
		}
		return null;
	}

	/// <summary>
	/// セーブデータ取得
	/// </summary>
	/// <returns></returns>
	public SaveDataGlobal GetSaveData()
	{
		return _currentSaveData;
	}

	/// <summary>
	/// 新規ゲーム開始時呼び出し
	/// </summary>
	public void SetNewGame()
	{
	}

    /// <summary>
    /// Builds both file paths, then chooses the data in this order: main file, backup file, new
    /// SaveDataGlobal. Awake therefore always ends with a non-null _currentSaveData.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

		//暗号化基準パスの作成
		SavePathGlobal = Application.persistentDataPath + "/nekobaku" + SavePathExtension;
		// The backup name is the main name with "_backup" added after the extension, and
		// ExecGlobalSave adds "_temp" the same way for its working file.
		SavePathGlobal_BK = Application.persistentDataPath + "/nekobaku" + SavePathExtension + SavePathExtensionAddBackup;

		//ロード
		SaveDataGlobal globalSave = ExecGloalLoad(SavePathGlobal);
		if(globalSave == null)
		{
			//バックアップファイルの存在確認
			if(IsExistsBackup())
			{
				//バックアップファイルの読み込みを試みる
				globalSave = ExecGloalLoad(SavePathGlobal_BK);
				if(globalSave != null)
				{
					//読み込み成功
					_currentSaveData = globalSave;
				}
				else
				{
					//バックアップの読み込み失敗　完全に初期化
					_currentSaveData = new SaveDataGlobal();
				}
			}
			else
			{
				//ファイルが無い　初期化
				_currentSaveData = new SaveDataGlobal();
			}
		}
		else
		{
			//読み込み成功
			_currentSaveData = globalSave;
		}
    }

    void Start()
    {
        
    }

    void Update()
    {

    }

	/// <summary>
	/// セーブ
	/// </summary>
	static public void ExecSave()
	{
		// With no manager this returns silently: nothing is written and no popup appears.
		if (SingletonMonoBehaviour<SaveDataManager>.Instance == null)
		{
			return;
		}
		// A false result means the temporary file could not be read back, and a file that cannot
		// be written counts the same; the player then gets an OK dialog asking them to check
		// device storage.
		bool saved;
		try
		{
			saved = SingletonMonoBehaviour<SaveDataManager>.Instance.ExecGlobalSave();
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			saved = false;
		}
		if(saved == false)
		{
			//保存に失敗したことを通知
			if(SingletonMonoBehaviour<PopupManager>.Instance)
			{
				SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup("セーブに失敗しました。現在データの保存が出来ない可能性があります。端末の保存領域の容量等をご確認ください。", Popup.PopButtonType.OK);
			}
		}
	}

	/// <summary>
	/// グローバルセーブデータの保存
	/// </summary>
	/// <returns></returns>
	private bool ExecGlobalSave()
	{
		// A null object is replaced by fresh data so a save always writes something; LastSaveTime
		// is then stamped with the local time, formatted by the current culture.
		if(_currentSaveData == null)
		{
			//どうしようもないので、一応
			_currentSaveData = new SaveDataGlobal();
		}

		//現在の日時を記録
		_currentSaveData.LastSaveTime = DateTime.Now.ToString();

		//jsonに変換
		string json = UnityEngine.JsonUtility.ToJson(_currentSaveData);

		// Encryption runs on every save, but its output is written only when EnableEncrypt is
		// true; otherwise the plain JSON string is written.
		string setIV = null;
		string setSaveText = null;
		//暗号化
		EncryptAesBase64(json, out setIV, out setSaveText);

		byte[] ivByte = System.Text.Encoding.UTF8.GetBytes(setIV);
		byte[] saveTextByte = System.Text.Encoding.UTF8.GetBytes(setSaveText);


		string savePathSet = SavePathGlobal;
		string savePathSet_BK = SavePathGlobal_BK;

		//一時ファイルを作成して測ってみる
		string tempPathSet = SavePathGlobal + "_temp";
		// FileMode.Create truncates any temporary file left over from an earlier interrupted save.
		using (var fs = new FileStream(tempPathSet, FileMode.Create, FileAccess.ReadWrite))
		using (var bw = new BinaryWriter(fs))
		{
			// The encrypted layout is an int32 IV length, the IV bytes, an int32 payload length
			// and the Base64 payload bytes. The plain layout is BinaryWriter's length-prefixed
			// UTF-8 string, which ExecGloalLoad reads back with ReadString.
			if(EnableEncrypt)
			{
				//暗号化済みでの保存
				bw.Write(ivByte.Length);
				bw.Write(ivByte);
				bw.Write(saveTextByte.Length);
				bw.Write(saveTextByte);
			}
			else
			{
				//jsonで書き込み
				bw.Write(json);
			}
		}
		//一応、一時アクセスが出来るか確認しておく
		if(ExecGloalLoad(tempPathSet) == null)
		{
			// Returning here leaves the main and backup files untouched, so the previous save can
			// still be loaded.
			Debug.Log("temp savedata file not found");
			return false;
		}
		//既存バックアップファイルを削除
		if(File.Exists(savePathSet_BK))
		{
			//既存バックアップがあったら削除
			File.Delete(savePathSet_BK);
		}
		//元セーブファイルを削除し、バックアップファイルにする
		if(File.Exists(savePathSet))
		{
			//既存データがバックアップファイルになる
			File.Move(savePathSet, savePathSet_BK);
		}
		//不正なデータが無ければ、新規ファイルをメインファイルにする
		if(File.Exists(tempPathSet))
		{
			// The order keeps one loadable file at every step. The old backup is deleted only
			// while the main file still exists, and the main file becomes the backup before the
			// verified temporary file takes its place. If the game stops between the moves, Awake
			// falls back to the backup.
			File.Move(tempPathSet, savePathSet);
		}
		//--------------------
		return true;
	}

	/// <summary>
	/// グローバルセーブデータのロード
	/// </summary>
	/// <returns></returns>
	public SaveDataGlobal ExecGloalLoad(string path)
	{
		// A missing file gives null, which Awake treats as "try the backup" or "start fresh".
		if(File.Exists(path) == false)
		{
			return null;
		}
		string json = string.Empty;

		byte[] ivByte = null;
		byte[] saveTextByte = null;
		
		// A damaged file (cut short, or not the expected layout or JSON) also gives null, so Awake
		// goes on to the backup and a save's read-back check fails.
		try
		{
			using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			using (var br = new BinaryReader(fs))
			{
				// This branch must match the layout ExecGlobalSave wrote: two length-prefixed byte
				// blocks when encrypted, one BinaryReader string otherwise.
				if(EnableEncrypt)
				{
					//暗号化済みで保存されているとき
					int chunkSize = br.ReadInt32();
					ivByte = br.ReadBytes(chunkSize);
					chunkSize = br.ReadInt32();
					saveTextByte = br.ReadBytes(chunkSize);
				}
				else
				{
					//jsonで読み込む場合
					json = br.ReadString();
				}
			}
			if(EnableEncrypt)
			{
				// Both blocks were stored as UTF-8 of ASCII text, so decoding them gives back the same
				// IV and Base64 strings the saver produced.
				string setIV = System.Text.Encoding.UTF8.GetString(ivByte);
				string setSaveText = System.Text.Encoding.UTF8.GetString(saveTextByte);
				//復号化
				DecryptAesBase64(setSaveText, setIV, out json);
			}

			//デシリアライズしてセーブデータ取得
			return JsonUtility.FromJson<SaveDataGlobal>(json);
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// バックアップファイルの存在確認
	/// </summary>
	/// <returns></returns>
	private bool IsExistsBackup()
	{
		return File.Exists(SavePathGlobal_BK);
	}

	/// <summary>
	/// AES+BASE64化
	/// </summary>
	/// <param name="json"></param>
	/// <param name="iv"></param>
	/// <param name="base64"></param>
	public static void EncryptAesBase64(string json, out string iv, out string base64)
	{
		var src = System.Text.Encoding.UTF8.GetBytes(json);
		byte[] encrypted;
		EncryptAes(src, out iv, out encrypted);
		// Base64 turns the ciphertext into ASCII text, which the saver then stores as UTF-8 bytes.
		base64 = Convert.ToBase64String(encrypted);
	}
	/// <summary>
	/// BASE64+AES
	/// </summary>
	/// <param name="base64"></param>
	/// <param name="iv"></param>
	/// <param name="json"></param>
	public static void DecryptAesBase64(string base64, string iv , out string json)
	{
		// Any failure in Base64 decoding or in decryption gives json = null instead of throwing.
		try
		{
			var src = Convert.FromBase64String(base64);
			byte[] decrypted;
			DecryptAes(src, iv, out decrypted);
			// dst is sized to the ciphertext length, which PKCS7 padding makes at least as long as
			// the plaintext, so the unused tail stays zero and Trim('\0') removes it. For example,
			// 20 bytes of JSON encrypt to 32 bytes, and the last 12 decrypted slots stay zero.
			json = System.Text.Encoding.UTF8.GetString(decrypted).Trim('\0');
		}
		catch
		{
			json = null;
		}
	}
	/// <summary>
	/// AES暗号化
	/// </summary>
	/// <param name="src"></param>
	/// <param name="iv"></param>
	/// <param name="dst"></param>
	public static void EncryptAes(byte[] src, out string iv, out byte[] dst)
	{
		// A new IV is made on every call, so two saves of the same data give different ciphertext;
		// the IV is returned so it can be stored beside the data.
		iv = CreatePassword(EncryptPasswordCount);
		dst = null;

		using (var cryptProvider = new RijndaelManaged())
		{
			cryptProvider.Padding = PaddingMode.PKCS7;
			cryptProvider.Mode = CipherMode.CBC;
			cryptProvider.KeySize = 256;
			cryptProvider.BlockSize = 128;

			// The UTF-8 bytes of EncryptKey are used directly as the key and must come to exactly
			// 32 bytes to fit KeySize 256.
			var key = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
			var vector = System.Text.Encoding.UTF8.GetBytes(iv);

			using (var encryptor = cryptProvider.CreateEncryptor(key, vector))
			using (var ms = new MemoryStream())
			{
				using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
				{
					cs.Write(src, 0, src.Length);
					// FlushFinalBlock writes the padded last block; reading ms before it would
					// miss up to 16 bytes.
					cs.FlushFinalBlock();
					dst = ms.ToArray();
				}
			}
		}
	}
	/// <summary>
	/// AES復号化
	/// </summary>
	/// <param name="src"></param>
	/// <param name="iv"></param>
	/// <param name="dst"></param>
	public static void DecryptAes(byte[] src, string iv, out byte[] dst)
	{
		// The ciphertext length is an upper bound on the plaintext length, so this buffer always
		// fits the result.
		dst = new byte[src.Length];

		using (var cryptProvider = new RijndaelManaged())
		{
			cryptProvider.Padding = PaddingMode.PKCS7;
			cryptProvider.Mode = CipherMode.CBC;
			cryptProvider.KeySize = 256;
			cryptProvider.BlockSize = 128;

			var key = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
			var vector = System.Text.Encoding.UTF8.GetBytes(iv);

			using (var decryptor = cryptProvider.CreateDecryptor(key, vector))
			using (var ms = new MemoryStream(src))
			using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
			{
				cs.Read(dst, 0, dst.Length);
			}
		}
	}

	/// <summary>
	/// パスワード作成　英数字の乱数生成
	/// </summary>
	/// <param name="count"></param>
	/// <returns></returns>
	public static string CreatePassword(int count)
	{
		var code = new System.Text.StringBuilder(count);
		// The loop only counts out count characters and never uses i. Each character is drawn with
		// UnityEngine.Random from the 62 characters of PasswordChars.
		for (int i = count - 1; i >= 0; i--)
		{
			var c = PasswordChars[UnityEngine.Random.Range(0, PasswordCharsLength)];
			code.Append(c);
		}
		return code.ToString();
	}
}
