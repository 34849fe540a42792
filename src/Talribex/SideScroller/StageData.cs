/*
 * Holds the per-stage settings of a side-scrolling map: its placement and size in cells on the
 * world grid, start position, music, ambient sound group, background color, bloom and camera
 * values, and three packed flags. The geometry helpers turn the cell rectangle into bounds, hit
 * tests and unit-scaled sizes for whoever lays stages out. makeGUI and drawGUI draw editor
 * controls and a map box through ED_GUI and a Canvas. The Save button writes the data, reapplies
 * the camera and restarts music. write and read form a versioned binary format, and read must
 * consume fields in exactly the order write emits them.
 */
using UnityEngine;
using Talribex.IO;
using Talribex.Editor;
using Talribex.Sound;
using Talribex.Geometry;
using Talribex.Time;

namespace Talribex.SideScroller
{
	/// <summary>
	/// Plain holder for the current time, stage and physics manager; set fills three of the four
	/// fields and leaves keyMan as it was.
	/// </summary>
	public class StageInfo
	{
		public TimeInfo timeInfo;
		public Stage stage;
		public Talribex.Input.KeyMan keyMan;
		public Talribex.Physic.PhysicMan physicMan;

		public void set( TimeInfo _timeInfo, Stage stg, Talribex.Physic.PhysicMan pman )
		{
			timeInfo = _timeInfo;
			physicMan = pman;
			stage = stg;
		}
	}

	public abstract class StageBaseData
	{
		#region 
		/// <summary>
		/// Flag bits packed into one BIT value; each property below reads or writes a single bit,
		/// so all flags are saved together by bit.write and loaded by bit.read from version 10.
		/// </summary>
		private const int BIT_NO_WALK_ZONE = 1<<0;
		private const int BIT_NEED_LANTERN = 1<<1;
		private const int BIT_OLD_VERSION  = 1<<2;

		public bool bNoWalkZone
		{
			get{ return bit.check(BIT_NO_WALK_ZONE); }
			set{ bit.copy(BIT_NO_WALK_ZONE, value); }
		}

		public bool bNeedLantern
		{
			get{ return bit.check(BIT_NEED_LANTERN); }
			set{ bit.copy(BIT_NEED_LANTERN, value); }
		}

		public bool bOldOversion
		{
			get{ return bit.check(BIT_OLD_VERSION); }
			set{ bit.copy(BIT_OLD_VERSION, value); }
		}

		private BIT bit;

		#endregion

        // 記錄ID
        public string stageID = "";
		public string stageInfo = "";
		// 地圖位置與大小

		// 在世界佈局的 x,y
		public Talribex.Geometry.Point worldPos;
		// 螢幕大小
		public Point sizeScreen = new Point(1,1);
		/// <summary>
		/// Start position, edited in makeGUI and stored from version 9; files older than that keep
		/// this default of (3,3).
		/// </summary>
		public Point initPos = new Point(3,3);

		// 音樂
		public float musicExtVolume = 1f;
		public string _musicName = "";
		public MusicMan.MODE musicMode;
		/// <summary>
		/// Stored from version 8; earlier files leave it at 0.
		/// </summary>
		public float overlapMusicTime = 0f;

        public int envSoundGroup = 0;

		public Color backColor = Color.black;
		public BloomParam bloomParam = new BloomParam();

		// 相機大小
		public float cameraSize = 12;

		/// <summary>
		/// Horizontal camera gap values, edited as the large and small gap and stored from version
		/// 7.
		/// </summary>
		public float cameraXGapA = 11.5f;
		public float cameraXGapB = 2.5f;

		public Talribex.Geometry.Rect cellRect
		{
			// Builds the stage rectangle in cell units, passing left x, worldPos.y plus height,
			// right x and worldPos.y, in that order.
			get{ return new Talribex.Geometry.Rect( worldPos.x, worldPos.y+sizeScreen.y, worldPos.x+sizeScreen.x, worldPos.y ); }
		}

		/// <summary>
		/// Widens the caller's running min/max so they also enclose this stage; calling it on every
		/// stage yields the whole world's extent. Position and size are truncated to int, so
		/// worldPos (2,5) with size (3,1) covers x 2..5 and y 5..6.
		/// </summary>
		public void makeBound( ref int minX, ref int maxX, ref int minY, ref int maxY )
		{

			int left =  (int) worldPos.x;
			int right = left + (int)sizeScreen.x;
			int bottom = (int)worldPos.y;
			int top = bottom + (int)sizeScreen.y;

			if( left < minX )	minX = left;
			if( right > maxX )	maxX = right;

			if( bottom < minY )	minY = bottom;
			if( top > maxY )	maxY = top;
		}

		/// <summary>
		/// Half-open test: a cell belongs to the stage when worldPos &lt;= cell &lt; worldPos +
		/// size on both axes, so worldPos (2,5) with size (3,1) accepts x 2, 3 and 4 at y 5 only.
		/// </summary>
		public bool isClickCell( int cellX, int cellY )
		{
			if( cellX < worldPos.x )	return false;

			if( cellY < worldPos.y )	return false;

			if( cellX >= worldPos.x + sizeScreen.x )	return false;
			if( cellY >= worldPos.y + sizeScreen.y )	return false;

			return true;
		}

		/// <summary>
		/// Scales the grid position by the size of one cell unit, e.g. worldPos (2,1) with unit
		/// (24,13.5) gives (48,13.5).
		/// </summary>
		public Point getTotalWorldPosLB( Point stageUnitSize )
		{
			Point pt = new Point();
			pt.x = worldPos.x * stageUnitSize.x;
			pt.y = worldPos.y * stageUnitSize.y;

			return pt;
		}

		public Point getTotalWorldSize( Point stageUnitSize )
		{
			Point pt = new Point();
			pt.x = sizeScreen.x * stageUnitSize.x;
			pt.y = sizeScreen.y * stageUnitSize.y;

			return pt;
		}

		#region 文書輸出
		public virtual void makeGUI()
		{		
			Night.Hero hero = Game.theOne.curStage.getMainObj() as Night.Hero;

			ED_GUI.LabelField( stageID+"["+sizeScreen.x+", "+sizeScreen.y+"], 全部地圖探索:"+hero.discoveryMan.getCurTotalCell() );

			ED_GUI.BeginHorizontal();
			ED_GUI.LabelField( "正式/測試 起始地圖,座標", 120 );
			Night.Game.theOne.gameConfig.initStage = ED_GUI.TextField( Night.Game.theOne.gameConfig.initStage, 100 );
			initPos.x = ED_GUI.FloatField(initPos.x,80);
			initPos.y = ED_GUI.FloatField(initPos.y,80);
			ED_GUI.EndHorizontal();

			ED_GUI.BeginHorizontal();
			ED_GUI.LabelField( "地名/音樂/音量/overlap(秒)/模式", 150 );
            stageInfo = ED_GUI.TextField(stageInfo, 70);
			_musicName = ED_GUI.TextField(_musicName, 200);
			musicExtVolume = ED_GUI.FloatField( musicExtVolume, 40 );
			overlapMusicTime = ED_GUI.FloatField(overlapMusicTime,60);
			musicMode = (MusicMan.MODE)ED_GUI.Popup((int)musicMode, MusicMan.vModeName, 100);

            string[] vEnvSound = EnvSoundMan.theOne.getSoundGroupName();
            envSoundGroup = ED_GUI.Popup(envSoundGroup, vEnvSound, 100);
			ED_GUI.EndHorizontal();

            ED_GUI.BeginHorizontal();
			ED_GUI.LabelField( "攝影機大小,大間距,小間距",150 );
			cameraSize = ED_GUI.FloatField(cameraSize,40);
			cameraXGapA = ED_GUI.FloatField(cameraXGapA,40);
			cameraXGapB = ED_GUI.FloatField(cameraXGapB,40);
            ED_GUI.EndHorizontal();

            ED_GUI.BeginHorizontal();
			ED_GUI.LabelField( "邊界切換stage",100 );
			// The checkbox shows the inverse of bNoWalkZone, so ticking it clears the flag.
			bNoWalkZone = !ED_GUI.Toggle( !bNoWalkZone, 40 );
			ED_GUI.LabelField( "舊版地圖", 100 );
			bOldOversion = ED_GUI.Toggle(bOldOversion, 40 );
			ED_GUI.LabelField( "需要火把", 100 );
			bNeedLantern = ED_GUI.Toggle(bNeedLantern, 40);

			ED_GUI.EndHorizontal();

			ED_GUI.BeginHorizontal();
			if( ED_GUI.Button( "Save", 80 ) )
			{
				// Writes the editor data first, then reapplies camera settings and restarts music
				// so the edited values take effect at once.
				Night.Game.theOne.writeEditor();
				Night.Game.theOne.stage.applyCameraInfo();
				Night.Game.theOne.stage.playMusic();
			}
			ED_GUI.Button("Script", 80);
			ED_GUI.EndHorizontal();

			ED_GUI.BeginHorizontal();
			ED_GUI.EndHorizontal();
		}
		#endregion

		/// <summary>
		/// Scales the cell rectangle by cellSize, moves the anchor to the horizontal centre and top
		/// edge, then subtracts the view offset. For worldPos (1,2), size (2,1) and cellSize
		/// (10,5): box size (20,5), position (10,10), then (20,15) before the offset.
		/// </summary>
		public virtual void drawGUI( Point offset, Talribex.Editor.Canvas canvas, Point cellSize, Color color )
		{
			Box box = new Box();

			box.pos = worldPos;
			box.pos.x *= cellSize.x;
			box.pos.y *= cellSize.y;

			box.size.x = sizeScreen.x * cellSize.x;
			box.size.y = sizeScreen.y * cellSize.y;

			box.pos.x += box.size.x/2;
			box.pos.y += box.size.y;

			box.pos.x -= offset.x;
			box.pos.y -= offset.y;

			canvas.box( box, stageID, color );
		}

		public virtual void write( BinWriter io )
		{
			// Format version 14; a new field must be appended at the end, with a bump here and a
			// matching version gate in read.
			byte version = 14;
			io.write( version );

			io.write( stageID );

			worldPos.write( io );
			sizeScreen.write( io );

			io.write( _musicName );

			// Only RGB is stored; read rebuilds the color with Color(r,g,b), which sets alpha to
			// 1.
			io.write( backColor.r );
			io.write( backColor.g );
			io.write( backColor.b );
			// Two zero floats keep the layout aligned; read discards them from version 4.
			io.write( 0f );
			io.write( 0f );

			bloomParam.write( io );

			io.write( cameraSize );

			io.write( cameraXGapA );
			io.write( cameraXGapB );

            io.write(overlapMusicTime);

			initPos.write( io );

			bit.write( io );

			io.write( stageInfo );
            io.write(envSoundGroup);

			io.write( musicExtVolume );

			io.write( (byte) musicMode );

		}

		public virtual void read( BinReader io )
		{
			// Fields are gated by the version byte in the order write emits them; a field absent
			// from an older file keeps its current value, normally the initializer default.
			byte version = 0;
			io.read( out version );
			io.read( out stageID );
			worldPos.read( io );
			sizeScreen.read( io );

			if( version >= 1 )
			{
				io.read( out _musicName );
			}

			if( version >= 2 )
			{
				float r = io.readFloat();
				float g = io.readFloat();
				float b = io.readFloat();

				backColor = new Color(r, g, b);
			}

			if( version >= 4 )
			{
				// Consumes the two placeholder floats without storing them.
				io.readFloat();
				io.readFloat();
			}

			if( version >= 5 )
			{
				bloomParam.read( io );
			}

			if( version >= 6 )
			{
				io.read( out cameraSize );
			}

			if( version >= 7 )
			{
				io.read( out cameraXGapA );
				io.read( out cameraXGapB );
			}

			if( version >= 8 )
			{
				io.read( out overlapMusicTime );
			}

			if( version >= 9 )
			{
				initPos.read( io );
			}

			if( version >= 10 )
			{
				bit.read( io );
			}

			if( version >= 11 )
			{
				io.read( out stageInfo );
			}

            if( version >= 12 )
            {
                io.read( out envSoundGroup );
            }

			if( version >= 13 )
			{
				io.read( out musicExtVolume );
			}

			if( version >= 14 )
			{
				// Stored as a single byte, so the mode's numeric value must fit in 0..255.
				musicMode = (MusicMan.MODE)io.readByte();
			}
		}
	}

}
