/*
 * Runs the scripts of one owner. It holds named ScriptEvents and a local variable table they
 * share, starts an event by name in beginScript, and advances every event each time work is
 * called. The static shared table and quest table are global to all instances. Files come in a
 * full format (events plus local table), a save format holding only local variable state, and a
 * separate quest resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Talribex.IO;
using Talribex.SideScroller;
using Night;

namespace Talribex.Script
{
  public class ScriptVM
  {
    public static VarTable          shareVT;    // 全域變數
    VarTable                        localVT = new VarTable();
    List<ScriptEvent>               vScriptEvent = new List<ScriptEvent>();
    public static QuestTable    questTable = new QuestTable();

    public ScriptVM()
    {
      // The first instance creates the shared table and gives it its default variables, once.
      if( ScriptVM.shareVT == null )
      {
        ScriptVM.shareVT = new VarTable();
        ScriptVM.shareVT.setDefaultVar();
      }
    }

    public VarTable getVarTable()
    {
      return localVT;
    }

    public string[] getEventName()
    {
      string[] vName = new string[vScriptEvent.Count];
      for( int i=0; i<vName.Length; i++ )
      {
        vName[i] = "[" + i + "]" + vScriptEvent[i].name;
      }
      return vName;
    }

    public ScriptEvent addScript()
    {
      ScriptEvent se = new ScriptEvent();
      // Default names number events by their position at creation; for example, the third event
      // added is script : 2.
      se.name = "script : " + vScriptEvent.Count.ToString();
      vScriptEvent.Add( se );
      return se;
    }

    public ScriptEvent addScript( string eventName )
    {
      ScriptEvent se = new ScriptEvent();
      se.name = eventName;
      vScriptEvent.Add( se );
      return se;
    }

    public bool isInScript()
    {
      for( int i=0; i<vScriptEvent.Count; i++ )
      {
        if( vScriptEvent[i].bInScript )
        {
          return true;
        }
      }
      return false;
    }

    public bool isInScript( string eventName )
    {
      for( int i=0; i<vScriptEvent.Count; i++ )
      {
        if( 
          ( vScriptEvent[i].bInScript ) &&
          ( vScriptEvent[i].name == eventName )
        )
        {
          return true;
        }
      }
      return false;
    }

    static IntTextBuff      itbMoney = IntTextBuff.NULL;
    public void beginScript( string eventName )
    {
      if( Talribex.SideScroller.Game.bDebugJumpStage )
      {
        return;
      }
      Night.Hero hero = Night.Game.theOne.curStage.getMainObj() as Night.Hero;
      string fieldKeyName = null;
      // The shared 金錢 variable is set from the hero's money only when this update returns true.
      if( itbMoney.update( hero.unitAttr.money, ref fieldKeyName ) )
      {
        shareVT.setVar( "金錢",   hero.unitAttr.money );
      }

      for( int i=0; i<vScriptEvent.Count; i++ )
      {
        // Only the first event with a matching name is started, and an unknown name starts
        // nothing.
        if( vScriptEvent[i].name == eventName )
        {
          vScriptEvent[i].begin( localVT );
          return;
        }
      }
    }

    public bool hasEvent( string eventName )
    {
      for( int i=0; i<vScriptEvent.Count; i++ )
      {
        if( vScriptEvent[i].name == eventName )
        {
          return true;
        }
      }
      return false;
    }

    public void resetVar()
    {
      localVT.reset();
    }

    public void work()
    {
      for( int i=0; i<vScriptEvent.Count; i++ )
      {
        vScriptEvent[i].work( localVT );
      }
    }

     // --- 存檔 or 讀取檔案 ---
    public static void writeResource()
    {
      BinWriter io = Talribex.IO.File.OpenWriteResource( "Quest/quest" );
      if( io != null )
      {
        questTable.write( io );
        io.release();
      }
    }

    public static void readResource()
    {
      BinReader io = Talribex.IO.File.OpenReadResource( "Quest/quest" );
      if( io != null )
      {
        questTable.read( io );
        // After loading, every quest is reset, so loaded quests start from their reset values.
        questTable.reset();
        io.release();
      }
    }

    public void write( string pathName )
    {
      BinWriter io = Talribex.IO.File.OpenWriteSystemPath( pathName );
      if( io != null )
      {
        write( io );
        io.release();
      }
    }

    public void read( string pathName )
    {
      BinReader io = Talribex.IO.File.OpenReadSystemPath( pathName );
      if( io != null )
      {
        read( io );
        io.release();
      }
    }

    public void write( BinWriter io )
    {
      byte ver = 1;
      io.write( ver ); // ver0 -> ver1, + localVT
      short cnt = (Int16)vScriptEvent.Count;
      io.write( cnt );
      for( int i=0; i<vScriptEvent.Count; i++ )
      {
        vScriptEvent[i].write( io );
      }
      localVT.write( io );
    }

    public void read( BinReader io )
    {
      // Existing events are dropped first. Each loaded event is created through addScript and then
      // filled by its own read.
      vScriptEvent.Clear();
      byte ver;
      io.read( out ver );
      short cnt;
      io.read( out cnt );
      while( cnt > 0 )
      {
        cnt--;
        ScriptEvent se = addScript();
        se.read( io );
      }
      // Version 0 files carry no local table, so the local table keeps its current contents.
      if( ver >= 1 )
      {
        localVT.read( io );
      }
    }

    public void writeSave( BinWriter io )
    {
      // Save data holds only the local table's state, not the events.
      byte ver = 0;
      io.write( ver );
      localVT.writeSave( io );
    }

    public void readSave( BinReader io )
    {
      byte ver;
      io.read( out ver );
      localVT.readSave( io );
    }


    // --- 關閉, 釋放所佔資源 ---
    public void release()
    {
      vScriptEvent.Clear();
    }

  }
}
