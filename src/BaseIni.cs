/*
 * Builds a SQL Server connection string from the DataBase section of configuration.ini in the
 * application's startup folder, decoding the stored password before it goes into the string.
 */
using System.Data.SqlClient;
using System.Windows.Forms;  

namespace DataAccess
{
	public class BaseIni
	{
		public static string GetConnStr()
		{
			ReadIniFile ini = new ReadIniFile(Application.StartupPath + "\\configuration.ini");

			string  Server = ini.IniReadValue("DataBase", "Server");
			string  UserID = ini.IniReadValue("DataBase", "UserId");
			string  DataSoure = ini.IniReadValue("DataBase", "DataSoure");
			string  PassWord = ini.IniReadValue("DataBase", "PassWord");
			

			// DBDecode raises each stored character by 14 code points, so a stored 'A' (65)
			// becomes 'O' (79).
			PassWord = DBDecode(PassWord);
           
			// Server fills Data Source, and the DataSoure value fills Initial Catalog.
			return "Data Source="+Server+";Initial Catalog="+DataSoure+";Persist Security Info=True;User ID="+UserID+";Password="+PassWord+ ";";
		}

		private static string DBEncode(string strPlain) //加密
		{
			string strCipher="";
			char c,mm; 
			char[] bytepassword = strPlain.ToCharArray();
			for(int i=0; i<bytepassword.Length;i++) 
			{ 
				c = bytepassword[i]; 
				mm= (char)((byte)c-14); 
				strCipher=strCipher+mm;
			} 
			return strCipher; 
		} 

		private static string DBDecode(string strCipher) //解密
		{
			string strPlain="";
			char c,mm; 
			char[] bytepassword=strCipher.ToCharArray();
			for(int i=0; i<bytepassword.Length;i++) 
			{
				c = bytepassword[i]; 
				mm= (char)((byte)c+14);
				strPlain=strPlain+mm;
			} 
			return strPlain; 
		} 
 
	} 
} 
