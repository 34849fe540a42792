/*
 * Keeps the base data of every stage, offers lookups by map type, display, grid cell or ID, and
 * saves each stage to its own resource file. scanDirectory rebuilds the list: in
 * resource-directory mode it lists the stage subfolders and records them in a table resource;
 * otherwise, or if the scan fails, it reads that table back. It then loads each stage by folder
 * name through the game. Lookups walk the list in order and return the first match.
 */
using System;
using System.Collections.Generic;
using Talribex.IO;
using Talribex.Geometry;

namespace Talribex.SideScroller
{
	public class StageDataMan
	{
		public List<StageBaseData> vStageInfo = new List<StageBaseData>();

		/// <summary>
		/// Returns a new list of the entries whose space equals the given map type, in list order;
		/// each entry is cast to Night.StageBaseData.
		/// </summary>
		public List<Night.StageBaseData> getStageBaseDataList( Night.StageBaseData.MAP_TYPE space )
		{
			List<Night.StageBaseData> vL = new List<Night.StageBaseData>();
			foreach( StageBaseData i in vStageInfo )
			{
				Night.StageBaseData info = i as Night.StageBaseData;
				if( info.space != space )	continue;
				vL.Add( info );
			}

			return vL;
		}

        public List<Night.StageBaseData> getStageBaseDataList(Night.StageBaseData.MAP_TYPE space, Night.StageBaseData.DISP disp)
        {
            List<Night.StageBaseData> vL = new List<Night.StageBaseData>();
            foreach (StageBaseData i in vStageInfo)
            {
                Night.StageBaseData info = i as Night.StageBaseData;
                if (info.space != space) continue;
                if (info.disp != disp) continue;
                vL.Add(info);
            }

            return vL;
        }

		public StageBaseData getStageBaseData( int cellX, int cellY, Night.StageBaseData.DISP disp )
		{
			foreach( StageBaseData i in vStageInfo )
			{
				// DISP.COUNT acts as a wildcard: with it only the cell test applies, otherwise the
				// entry's disp must also match. The first hit in list order wins, or null if none
				// matches.
				if( disp != Night.StageBaseData.DISP.COUNT )
				{
					if( ((Night.StageBaseData)i).disp != disp )	continue;
					if( !i.isClickCell(cellX, cellY) )	continue;
				}
				else
				{
					if( !i.isClickCell(cellX, cellY) )	continue;
				}

				return i;
			}
			return null;
		}

		public StageBaseData getStageBaseData( string stageID )
		{
			for( int c=0; c<vStageInfo.Count; c++ )
			{
				// Exact string comparison; returns the first match or null.
				if( vStageInfo[c].stageID!=stageID)	continue;
				return vStageInfo[c];
			}
			return null;
		}

		public StageBaseData getStageBaseData( Point pos )
		{
			foreach( StageBaseData value in vStageInfo )
			{
				// Coordinates are truncated to int before the half-open cell test.
				if( value.isClickCell((int)pos.x, (int)pos.y) )	return value;
			}
			return null;
		}

		public void write( StageBaseData curWorkData )
		{
			foreach( StageBaseData value in vStageInfo )
			{
				BinWriter writer = File.OpenWriteResource(Stage.fnGetBaseDataFileName(value.stageID));
				// A stage whose file cannot be opened is skipped and the loop moves on.
				if( writer==null )
					continue;
				if( value==curWorkData )
				{
					// Only the stage being edited records its bloom parameters before writing, so
					// its live values are saved.
					value.bloomParam.record();
				}
				value.write( writer );
				writer.release();
			}
		}


        private static Point CELL_SIZE = new Point( 24f, 13.5f);// 24*13.5
		private const string TABLE_PATH_NAME = "Config/stage_table";

		private void writeTable( string[] vSubFolder )
		{
			// Table layout: version byte 0, folder count, then each folder path as a string;
			// readTable reads in the same order.
			BinWriter writer = File.OpenWriteResource(TABLE_PATH_NAME);
			if( writer!=null )
			{
				byte version = 0;
				writer.write( version );
				writer.write( vSubFolder.Length );

				foreach( string value in vSubFolder ){
				writer.write( value ); }

				writer.release();
			}
		}
		private string[] readTable()
		{
			// Stays null if the table resource cannot be opened.
			string[] vSubFolder = null;
			BinReader reader = File.OpenReadResource(TABLE_PATH_NAME);
			if( reader!=null )
			{
				byte version;
				reader.read( out version );
				int len;
				reader.read( out len );
				vSubFolder = new string[len];
				for( int c=0; c<vSubFolder.Length; c++ )
					vSubFolder[c] = reader.readString();
				reader.release();
			}
			return vSubFolder;
		}
		public void writeTable( )
		{
			string[] vSubFolder = readTable();
		}
		public static string[] ScanDirectory( )
		{
			return IO.Directory.getSubFolder("./Assets/Resources/Stage");
		}
		public void scanDirectory( Game game )
		{
			vStageInfo.Clear();
			string[] vSubFolder;
			// A live folder scan also refreshes the table, so runs without the folder can read it;
			// if the scan throws, the stored table is used instead.
			if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR )
			{
				try
				{
					vSubFolder = IO.Directory.getSubFolder("./Assets/Resources/Stage");
					writeTable( vSubFolder );
				}
				catch
				{
					vSubFolder = readTable();
				}
			}else{
				vSubFolder = readTable();
			}
			// With no folder list the stage list stays empty.
			if( vSubFolder == null )
				return;
			foreach( string value in vSubFolder )
			{
				// Turns backslashes into slashes and takes the last path segment as the stage
				// name, so "./Assets/Resources/Stage\A1" loads "A1".
				string[] sa = value.Replace('\\','/').Split('/');
				if( sa.Length <=0 ){
					continue;
				}
				string stgName = sa[sa.Length-1];
				StageBaseData stageData = game.readStageBaseData(stgName);
				vStageInfo.Add( stageData );
			}
		}
	}
}
