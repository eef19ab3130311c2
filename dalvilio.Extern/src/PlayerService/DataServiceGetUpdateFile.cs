/*
 * Describes one file to fetch: its URL, target path and name, a hash key and an integer update
 * type. ToString lists all five values for logging, and a null value prints as empty.
 */
using System;
namespace dalvilio.Extern.PlayerService
{
	[Serializable]
	public class DataServiceGetUpdateFile
	{
		public string FileUrl { get; set; }

		public string FilePath { get; set; }

		public string FileName { get; set; }

		public string FileHashKey { get; set; }

		public int UpdateTyp { get; set; }

		public override string ToString()
		{
			return string.Format("Fileurl:{0} FilePath:{1} Filename:{2} FileHashkey:{3} UpdateTyp:{4}",
				FileUrl,
				FilePath,
				FileName,
				FileHashKey,
				UpdateTyp);
		}
	}
}
