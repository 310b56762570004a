using Marmelade.Core;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Marmelade.Tools.Breakpoints
{
    //Event lorsque les breakpoint change
    public delegate void EventBreakpointsChange();

    /// <summary>
    /// The breakpoints as an export file holds them: each memory is named by GetName(), so the
    /// file maps back onto the memories of the console that reads it.
    /// </summary>
    [XmlRoot( "Breakpoints" )]
    public class BreakpointsFile
    {
        public class Entry
        {
            [XmlAttribute] public string    Memory;
            [XmlAttribute] public uint      Start;
            [XmlAttribute] public uint      End;
            [XmlAttribute] public bool      Exec;
            [XmlAttribute] public bool      Read;
            [XmlAttribute] public bool      Write;
            [XmlAttribute] public bool      Enabled;
        }

        [XmlElement( "Breakpoint" )]
        public List<Entry> Entries = new List<Entry>();

        public static void Save( string _sFile, List<Breakpoint> _Breakpoints )
        {
            BreakpointsFile Data    = new BreakpointsFile();
            foreach ( Breakpoint Break in _Breakpoints )
            {
                Data.Entries.Add( new Entry { Memory = Break.Zone.GetName(), Start = Break.Start, End = Break.End,
                                              Exec = Break.Exec, Read = Break.Read, Write = Break.Write, Enabled = Break.Enabled } );
            }

            using ( StreamWriter Writer = new StreamWriter( _sFile ) )
            {
                new XmlSerializer( typeof( BreakpointsFile ) ).Serialize( Writer, Data );
            }
        }

        /// <summary>
        /// Reads the file's breakpoints onto _Mems; an entry whose memory is not among them is
        /// skipped and told on the console output.
        /// </summary>
        public static List<Breakpoint> Load( string _sFile, Core.Memory[] _Mems )
        {
            BreakpointsFile Data;
            using ( StreamReader Reader = new StreamReader( _sFile ) )
            {
                Data    = (BreakpointsFile)new XmlSerializer( typeof( BreakpointsFile ) ).Deserialize( Reader );
            }

            List<Breakpoint> Breakpoints    = new List<Breakpoint>();
            foreach ( Entry Item in Data.Entries )
            {
                Core.Memory Zone    = System.Array.Find( _Mems, Mem => Mem.GetName() == Item.Memory );
                if ( Zone == null )
                {
                    IDEFramework.ConsolePrint( "Breakpoint " + Item.Start.ToString( "X" ) + "-" + Item.End.ToString( "X" ) + " skipped: this console has no memory \"" + Item.Memory + "\"." );
                    continue;
                }

                Breakpoint Break    = new Breakpoint( Zone, Item.Start, Item.End, Item.Exec, Item.Read, Item.Write );
                Break.Enabled       = Item.Enabled;
                Breakpoints.Add( Break );
            }
            return Breakpoints;
        }
    }
}
