/*
 * Command that assigns a string value to a named variable and continues; its static SetVar is also
 * the write path CmdAddVar uses.
 */
#define MOD1
using System;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;

namespace Talribex.Script
{
  public class CmdSetVar : ScriptCmd
  {
    public CmdSetVar()
    {
      addParamStr( "變數名" );
      addParamStr( "變數值" );
    }

    public override Point getBoxSize()
    {
      return new Point( 140, 20 );
    }

    /// <summary>
    /// Dotted names go only to the named quest, and nothing is written if that quest does not
    /// exist. Other names go to the shared table when its setVar returns true, otherwise to the
    /// local table if one was given.
    /// </summary>
    public static void SetVar( string varName, string value, VarTable localVT )
    {
      // varName 是不是 Quest.varName 的格式
      string[] vName = varName.ToString().Split( '.' );
      if( vName.Length > 1 )
      {
        Quest quest =  ScriptVM.questTable.getQuest( vName[0] );
        if( quest != null )
        {
          quest.varTable.setVar( vName[1], value );
          return;
        }
      }
      else
      {
        // 當成是全域變數來用
        if ( ScriptVM.shareVT.setVar( varName.ToString(), value ) )
        {
          return;
        }

        // 設定局部變數
        if ( localVT != null )
        {
          localVT.setVar( varName, value );
          return;
        }
      }

    }

    public override void preWork( ScriptEvent se, VarTable localVT )
    {
      // The value is passed as the raw parameter string; any number conversion is left to
      // VarTable.
      string paramValue = vParam[1].ToString();
      SetVar( vParam[0].ToString(), paramValue, localVT );

      // 執行到底
      se.beginCmd( nextCmd, localVT );
      return;
    }

    public override void work( ScriptEvent se, VarTable localVT )
    {
    }

    public override string getInfo()
    {
      return (string)vParam[0] + " = " + (string)vParam[1];
    }

    public override void write( BinWriter io )
    {
      base.write( io );
      Byte ver = 0;
      io.write( ver );
    }

    public override void read( BinReader io )
    {
      base.read( io );
      Byte ver;
      io.read( out ver );
    }

  }
}
