/*
 * Saves and restores the state of registered ComponentRW objects in one binary block addressed by
 * unique name. write emits a header, then each component's data in registration order, then a
 * name-to-offset table whose position is patched back into the header. read jumps to that table
 * and seeks each registered component to its own entry. Because lookup is by name, components can
 * be added, removed or reordered between saving and loading.
 */
using System.Collections.Generic;
using Talribex.IO;

public class ComponentRWMan
{
	/// <summary>
	/// One table entry: a component's unique name and the stream position where its data begins.
	/// </summary>
	private struct WriteInfo
	{
		public string	uniqueName;
		public int	filePos;

		public
		WriteInfo( BinReader io )
		{
			uniqueName = "";
			filePos = 0;
			read( io );
		}

		public
		WriteInfo(string name, int _filePos )
		{
			uniqueName = name;
			filePos = _filePos;
		}

		public
		void	write( BinWriter io )
		{
			byte version = 0;
			io.write( version );
			io.write( uniqueName );
			io.write( filePos );
		}
		public
		void	read( BinReader io )
		{
			byte version = 0;
			io.read( out version );
			io.read( out uniqueName );
			io.read( out filePos );
		}
	};
	
	private List<ComponentRW>	vComponentRW = new List<ComponentRW>();
	private List<WriteInfo>	vWriteInfo = new List<WriteInfo>();
	private int	tableBeginPos;

	public
	void	add( ComponentRW rw )
	{
		for( int i = 0; i < vComponentRW.Count; i++ ) {
			// A component whose unique name matches an existing entry replaces that entry, so
			// names act as keys and two objects sharing a name keep only the later one.
			if( vComponentRW[i].getUniqueName() == rw.getUniqueName() ) {
				vComponentRW[i] = rw;
				return;
			}
		}
		vComponentRW.Add( rw );
	}

	public
	void	del( ComponentRW rw )
	{
		vComponentRW.Remove( rw );
	}

	public
	void	preWrite()
	{
		foreach( var it in vComponentRW ) {
			it.preWrite();
		}
	}

	public
	void	afterWrite()
	{
		foreach( var it in vComponentRW ) {
			it.afterWrite();
		}
	}

	public
	void	write(BinWriter io)
	{
		byte version = 0;
		io.write( version );
		
		//Table
		int lastPos = io.getCurPos();
		tableBeginPos = 0;
		// Written as zero here and overwritten once the table position is known.
		io.write( tableBeginPos );
		
		// The count is stored as a short, so it holds the number of entries only up to 32767.
		short count = (short)vComponentRW.Count;
		io.write( count );
		
		vWriteInfo.Clear();
		
		//Elem
		for( int i = 0; i < vComponentRW.Count; i++ ) {
			WriteInfo wi = new WriteInfo( vComponentRW[i].getUniqueName(), io.getCurPos() ); 
			vWriteInfo.Add( wi );
			
			vComponentRW[i].write( io );
		}

		// Write    UnqueName->FilePos->
		tableBeginPos = io.getCurPos();
		for( int i = 0; i < vWriteInfo.Count; i++ ) {
			vWriteInfo[i].write( io );
		}

		int nextPos = io.getCurPos();
		// Seeking back patches the header; seeking forward again leaves the stream at the end of
		// the table for whatever is written next.
		io.seek( lastPos );
		io.write( tableBeginPos );
		io.seek( nextPos );
	}

	public
	void	read(BinReader io)
	{
		byte version = 0;
		io.read( out version );
		
		io.read( out tableBeginPos );
		short count = io.readShort();
		io.seek( tableBeginPos );
		
		List<WriteInfo> table = new List<WriteInfo>();
		for( ; count > 0; count-- ) {
			WriteInfo wi = new WriteInfo( io );
			table.Add( wi );
		}
		
		// A registered component with no matching name in the table is not read and keeps its
		// current state; saved entries with no registered component are ignored.
		foreach( var rw in vComponentRW ) {
			string tName = rw.getUniqueName();
			foreach( var w in table ) {
				if( w.uniqueName == tName ) {
					io.seek( w.filePos );
					rw.read( io );
					break;
				}
			}
		}
	}
}
