/*
 * Assigns a ground type to each unit of length along a floor and plays footstep and landing sounds
 * chosen by foot, ground and contact type. A static foot-by-ground-by-touch table of SoundGroups
 * is built and then filled from a config file by queued FrameWorker jobs. INIT must run before
 * PLAY or makeGUI index the table. Each instance holds one ground byte per unit, which is drawn as
 * colored segments and saved with the floor.
 */
using System.Collections.Generic;
using UnityEngine;

using Talribex.Physic;
using Talribex.Geometry;
using Talribex.Render;
using Talribex.Sound;
using Talribex.Editor;
using System;
using Talribex.IO;

public class SoundLine
{
	//場型類型
	public enum GROUND:int
	{
		WOOD,
		WATER,
		ROCK,
		SAND,
		GRASS,
		MUD,
		/// <summary>
		/// The placeholder members make GROUND.COUNT and TOUCH.COUNT 10, matching the ten ground
		/// colors.
		/// </summary>
		_6,_7,_8,_9,
		COUNT
	}

	public enum TOUCH:int
	{
		RUN,//跑步
		FALL,//輕落地
		HEAVY_FALL,//重落地
		_3,_4,_5,_6,_7,_8,_9,
		COUNT,
	}

	public enum FOOT:int
	{
		HUMAN_BOOT,
		HUMAN_FOOT,
		MONSTER_FOOT,
		_4,_5,_6,_7,_8,_9,
		COUNT
	}
	public static string[] vFootStepName = new string[]{"人型鞋子","人型赤腳","獸形赤腳", "4", "5", "6", "7","8","9", "10"};
	public static Color[] vGroundColor = new Color[10];
	public static string[] vGroundName = new string[]{"木板","水","石板路","泥土地","草地", "泥濘地", "石板路迴音", "泥土地迴音", "9", "10"};
	public static string[] vTouchName = new string[]{"跑步","輕落地","重落地","翻滾落地","跳躍", "6", "7","8","9", "10"};

	static SoundGroup[,,] vvvSoundGroup;

	static int curFoot = 0;
	static int curGround = 0;
	static int curTouch = 0;

	List<byte> vGroundID = new List<byte>();


	public static void PLAY(SoundLine.FOOT footType, SoundLine.GROUND ground, SoundLine.TOUCH touch, float volume)
	{
		vvvSoundGroup[(int)footType,(int)ground,(int)touch].play(volume);
	}

	
	
	public static void makeGUI()
	{
		for(int x=0; x<5; x++) ED_GUI.Space();

		ED_GUI.BeginHorizontal();
		// FOOT.COUNT is 9 while the name list has 10 entries, so the choice is capped at 8 to stay
		// inside the table.
		curFoot = Mathf.Min(ED_GUI.Popup(curFoot, vFootStepName), (int)SoundLine.FOOT.COUNT - 1);
		curTouch = ED_GUI.Popup(curTouch, vTouchName);
		curGround = ED_GUI.Popup(curGround, vGroundName);
		ED_GUI.EndHorizontal();

		vvvSoundGroup[curFoot,curGround,curTouch].makeGUI();
	}


	const string SOUND_CONFIG_FILE = "Config/line_sound";
	private static void READ()
	{
		 FrameWorker worker = FrameWorker.GetCurWorker(); 

		BinReader io = File.OpenReadResource(SOUND_CONFIG_FILE);
		if(io == null) return;
		byte version = io.readByte();
		// The queued jobs share this reader and release it only in the last one. They consume
		// colors first, then sound groups in foot, ground, touch order, which is the order WRITE
		// produces.
		worker.addWork(delegate{
			for(int x=0; x<(int)SoundLine.GROUND.COUNT; x++)
			{
				io.read(out vGroundColor[x]);
			}
		}, "SoundLine.READ A");
		worker.addWork(delegate{
			for(int x=0; x<(int)SoundLine.FOOT.COUNT; x++)
			{
				for(int y=0; y<(int)SoundLine.GROUND.COUNT; y++)
				{
					for(int z=0; z<(int)SoundLine.TOUCH.COUNT; z++)
					{
						vvvSoundGroup[x,y,z].read(io); 

					}
				}
			}
		}, "SoundLine.READ B");
		worker.addWork(delegate{
			version++;
			io.release();
		}, "SoundLine.READ C");

		
	}

	public static void WRITE()
	{
		BinWriter io = File.OpenWriteResource(SOUND_CONFIG_FILE);

		if(io != null)
		{
			byte version = 0;
			io.write(version);

			for(int x=0; x<(int)SoundLine.GROUND.COUNT; x++)
			{
				io.write(vGroundColor[x]);
			}
			for(int x=0; x<(int)SoundLine.FOOT.COUNT; x++)
			{
				for(int y=0; y<(int)SoundLine.GROUND.COUNT; y++)
				{
					for(int z=0; z<(int)SoundLine.TOUCH.COUNT; z++)
					{
						vvvSoundGroup[x,y,z].write(io); 
					}
				}
			}
			io.release();
		}
	}

	public static void INIT()
	{
		FrameWorker worker = FrameWorker.GetCurWorker(); 

		worker.addWork(delegate{
			vvvSoundGroup = new SoundGroup[(int)SoundLine.FOOT.COUNT,(int)SoundLine.GROUND.COUNT,(int)SoundLine.TOUCH.COUNT];
			for(int x=0; x<(int)SoundLine.FOOT.COUNT; x++)
			{
				for(int y=0; y<(int)SoundLine.GROUND.COUNT; y++)
				{
					for(int z=0; z<(int)SoundLine.TOUCH.COUNT; z++)
					{
						vvvSoundGroup[x,y,z] = new SoundGroup(); 

					}
				}
			}
		}, "SoundLine.INIT A");
	
		// READ is queued after the allocation job because reading fills groups that must already
		// exist.
		worker.addWork(delegate{ 
			READ();
		},"SoundLine.INIT B");
	}

	public void init(Floor floor) 
	{
		// There is one slot per unit of horizontal length, rounded to the nearest unit. For
		// example, x from 2 to 7.6 gives 6 slots, all ground 0 (WOOD).
		int wholeSize = (int)(Mathf.Abs(floor.line.p2.x-floor.line.p1.x)+0.5f); 
		vGroundID.Clear();
		for(int x=0; x<wholeSize; x++)
		{
			vGroundID.Add(0);
		}
	}

	public GROUND getGroundID(int offset)
	{
		// Offsets outside the line fall back to WOOD.
		if(offset < 0) return GROUND.WOOD;
		if(offset >= vGroundID.Count) return GROUND.WOOD;
		return (GROUND)vGroundID[offset];
	}

	public void setSound(int offset, int soundID)
	{

		if(offset < 0) return;
		if(offset >= vGroundID.Count) return;
		// The value is truncated to a byte. draw uses it as a color index, so it must stay below
		// 10.
		vGroundID[offset] = (byte)soundID;
	}

	public void draw(Floor floor, DrawTool dt) 
	{
		Line line = new Line(floor.line);
		// The line is raised 0.3 units and split into one equal segment per slot. Slot x spans the
		// fractions x/count to (x+1)/count.
		line.p1.y 	+= 0.3f;
		line.p2.y 	+= 0.3f;
		Line cLine;
		cLine.p1 = new Point();
		cLine.p2 = new Point();
		float vx = line.p2.x - line.p1.x;
		float vy = line.p2.y - line.p1.y;
		float delta;
		float count = vGroundID.Count;
		for(int x=0; x<vGroundID.Count; x++) 
		{
			delta = x / count;
			cLine.p1.x = line.p1.x + delta * vx;
			cLine.p1.y = line.p1.y + delta * vy;	
			delta = (x+1) / count;
			cLine.p2.x = line.p1.x + delta * vx;
			cLine.p2.y = line.p1.y + delta * vy;	
			{
				dt.drawLine2D(cLine, vGroundColor[vGroundID[x]]);
			}
		}
	}
	public void write(BinWriter io)
	{
		byte version_file = 0;
		io.write(version_file);
		short vSoundCount =(short) vGroundID.Count; 
		io.write(vSoundCount);
		for(int x=0; x<vGroundID.Count; x++)
		{
			io.write(vGroundID[x]);
		}
	}
	public void read(BinReader io)
	{
		byte version_file = io.readByte();
		short vSoundCount = io.readShort();
		
		// The list is rebuilt to the stored length, replacing the slots made by init.
		vGroundID.Clear();
		for(int x=0; x<vSoundCount; x++)
		{
			vGroundID.Add(io.readByte());
		}
		version_file ++;
	}
}
