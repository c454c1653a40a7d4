/*
 * Holds a list of pumps with their link, display and confirmation settings, and saves or loads
 * them all as XML. Most settings store through SetField, which raises PropertyChanged only when
 * the value actually changes. Write calls PreSerialize on each pump before serializing, and Read
 * calls PostDeserialize on each pump afterwards, both using one shared static XmlSerializer.
 * SafeWriteToAppData first writes to a hidden temp file and compares its SHA1 hash with
 * config.xml. Only when the hashes differ does it back up the old file, if there is one, and
 * replace it. CreateNew and CreateCopy choose a free ID and a numbered BOOST name by looking at
 * the existing pumps.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Xml;
using System.Collections.Generic;

using Norvator.Common.Comm;
using Norvator.Common.Utils;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using System.Text.RegularExpressions;

namespace Norvator.Common.Data
{
  public class PumpCollection : INotifyPropertyChanged
  {
    public const byte DEFAULT_BC1_TIMEOUT = 30;

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged( string name )
    {
      PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( name ) );
    }
    /// <summary>
    /// Returns false and raises nothing when the new value equals the current one under the default
    /// comparer. Otherwise it stores the value and raises PropertyChanged, using the calling
    /// property's name supplied by CallerMemberName.
    /// </summary>
    protected bool SetField<T>( ref T field, T value,
        [CallerMemberName] string name = null )
    {
      if( EqualityComparer<T>.Default.Equals( field, value ) ) return false;
      field = value;
      OnPropertyChanged( name );
      return true;
    }

    private bool bc1Compatible = false;
    [DefaultValue( false )]
    [XmlAttribute( "BC1Compatibility" )]
    [ScriptIgnore]
    public bool BC1Compatible
    {
      get
      {
        return this.bc1Compatible;
      }
      set
      {
        this.SetField( ref this.bc1Compatible, value );
      }
    }

    private bool radioEnabled = true;
    [DefaultValue( true )]
    [XmlAttribute( "Radio" )]
    [ScriptIgnore]
    public bool RadioEnabled
    {
      get
      {
        return this.radioEnabled;
      }
      set
      {
        this.SetField( ref this.radioEnabled, value );
      }
    }

    private bool cellSatEnabled = true;
    [DefaultValue( true )]
    [XmlAttribute( "CellSat" )]
    [ScriptIgnore]
    public bool CellSatEnabled
    {
      get
      {
        return this.cellSatEnabled;
      }
      set
      {
        this.SetField( ref this.cellSatEnabled, value );
      }
    }

    private bool internetEnabled = true;
    [DefaultValue( true )]
    [XmlAttribute( "Internet" )]
    [ScriptIgnore]
    public bool InternetEnabled
    {
      get
      {
        return this.internetEnabled;
      }
      set
      {
        this.SetField( ref this.internetEnabled, value );
      }
    }

    private bool serialEnabled = false;

    [DefaultValue( false )]
    [XmlAttribute( "Serial" )]
    [ScriptIgnore]
    public bool SerialEnabled
    {
      get
      {
        return this.serialEnabled;
      }
      set
      {
        this.SetField( ref this.serialEnabled, value );
      }
    }

    private bool blinkValues = true;
    [DefaultValue(true)]
    [XmlAttribute("BlinkOnNewValues")]
    [ScriptIgnore]
    public bool BlinkValues
    {
      get
      {
        return this.blinkValues;
      }
      set
      {
        this.SetField( ref this.blinkValues, value );
      }
    }

    private bool highContrast = false;
    [DefaultValue( false )]
    [XmlAttribute( "HighContrast" )]
    [ScriptIgnore]
    public bool HighContrast
    {
      get
      {
        return this.highContrast;
      }
      set
      {
        this.SetField( ref this.highContrast, value );
      }
    }
    /// <summary>
    /// HighContrast is written to XML only when it is true. A missing attribute reads back as false
    /// through the field's initial value.
    /// </summary>
    public bool ShouldSerializeHighContrast()
    {
      return HighContrast;
    }

    /// <summary>
    /// This field has no initializer, so both constructors set it to DEFAULT_BC1_TIMEOUT through
    /// the property.
    /// </summary>
    private byte bc1Timeout;
    [DefaultValue(DEFAULT_BC1_TIMEOUT)]
    [XmlAttribute("BC1Timeout")]
    [ScriptIgnore]
    public byte BC1Timeout
    {
      get
      {
        return this.bc1Timeout;
      }
      set
      {
        this.SetField( ref this.bc1Timeout, value );
      }
    }

    private bool bc1HighPower;
    [DefaultValue( false )]
    [XmlAttribute( "BC1HighPower" )]
    [ScriptIgnore]
    public bool BC1HighPower
    {
      get
      {
        return this.bc1HighPower;
      }
      set
      {
        this.SetField( ref this.bc1HighPower, value );
      }
    }

    private string bc1Name;
    [DefaultValue("")]
    [XmlAttribute("BC1Name")]
    [ScriptIgnore]
    public string BC1Name
    {
      get
      {
        return this.bc1Name;
      }
      set
      {
        this.SetField( ref this.bc1Name, value );
      }
    }

    private MAC bc1PairedWith;
    [XmlElement( "BC1PairedWith" )]
    [ScriptIgnore]
    public MAC BC1PairedWith
    {
      get
      {
        return this.bc1PairedWith;
      }
      set
      {
        this.SetField( ref this.bc1PairedWith, value );
      }
    }
    /// <summary>
    /// The element is left out of the XML when the value equals MAC.Empty.
    /// </summary>
    public bool ShouldSerializeBC1PairedWith()
    {
      return this.bc1PairedWith != Norvator.Common.Comm.MAC.Empty;
    }

    public void ForgetPumpFormats()
    {
      foreach( Pump p in Pumps )
        p.ForgetFormat();
    }

    /// <summary>
    /// Created on first access, with its first package format filled in by InitStaticClientFormats
    /// before it is returned.
    /// </summary>
    private DynamicData clientData;
    [ScriptIgnore]
    public DynamicData ClientData
    {
      get
      {
        if( clientData == null )
        {
          clientData = new DynamicData();
          InitStaticClientFormats( clientData );
        }
        return clientData;
      }
    }

    private void InitStaticClientFormats( DynamicData clientData )
    {
      // The DD_0 package gets eight format slots: five fixed data types followed by three None
      // entries.
      clientData[DynamicDataPackageType.DD_0].Format = new DataTypes[]
      {
        DataTypes.DeviceType,
        DataTypes.CommStatus,
        DataTypes.DeviceCommModes,
        DataTypes.Latitude,
        DataTypes.Longitude,
        DataTypes.None,
        DataTypes.None,
        DataTypes.None
      };
    }

    private MAC bc1DESKey;
    [XmlElement( "BC1DESKey" )]
    [ScriptIgnore]
    public MAC BC1DESKey
    {
      get
      {
        return this.bc1DESKey;
      }
      set
      {
        this.SetField( ref this.bc1DESKey, value );
      }
    }
    public bool ShouldSerializeBC1DESKey()
    {
      return this.bc1DESKey != Norvator.Common.Comm.MAC.Empty;
    }

    private byte unitID;
    [XmlAttribute( "ID" )]
    public byte UnitID
    {
      get
      {
        return this.unitID;
      }
      set
      {
        this.SetField( ref this.unitID, value );
      }
    }

    private byte channel;
    [XmlAttribute( "Ch" )]
    public byte Channel
    {
      get
      {
        return this.channel;
      }
      set
      {
        this.SetField( ref this.channel, value );
      }
    }

    private const bool DEFAULT_CONFIRM_START = false;
    private const bool DEFAULT_CONFIRM_IDLE = false;
    private const bool DEFAULT_CONFIRM_STOP = true;

    /// <summary>
    /// The setters of ConfirmIdle, ConfirmStart and ConfirmStop assign the field directly, so
    /// unlike the other settings they raise no PropertyChanged.
    /// </summary>
    private bool confirmIdle;
    [XmlAttribute( "ConfirmIdle" )]
    [DefaultValue( DEFAULT_CONFIRM_IDLE )]
    [ScriptIgnore]
    public bool ConfirmIdle
    {
      get
      {
        return this.confirmIdle;
      }
      set
      {
        this.confirmIdle = value;
      }
    }

    private bool confirmStart;
    [XmlAttribute( "ConfirmStart" )]
    [DefaultValue( DEFAULT_CONFIRM_START )]
    [ScriptIgnore]
    public bool ConfirmStart
    {
      get
      {
        return this.confirmStart;
      }
      set
      {
        this.confirmStart = value;
      }
    }
    /// <summary>
    /// Always returns true, so ConfirmStart is written even when it equals its default.
    /// </summary>
    public bool ShouldSerializeConfirmStart()
    {
      return true;
    }

    private bool confirmStop = true;
    [XmlAttribute("ConfirmStop")]
    [DefaultValue(DEFAULT_CONFIRM_STOP)]
    [ScriptIgnore]
    public bool ConfirmStop
    {
      get
      {
        return this.confirmStop;
      }
      set
      {
        this.confirmStop = value;
      }
    }
    /// <summary>
    /// Always returns false, so ConfirmStop is never written and reads back as the field's initial
    /// value of true.
    /// </summary>
    public bool ShouldSerializeConfirmStop()
    {
      return false;
    }
    /// <summary>
    /// Always returns true, so ConfirmIdle is written even when it equals its default.
    /// </summary>
    public bool ShouldSerializeConfirmIdle()
    {
      return true;
    }

    /// <summary>
    /// Replacing the list through the setter raises no notification; NumberOfPumps and the indexer
    /// read whichever list is current.
    /// </summary>
    private List<Pump> pumps = new System.Collections.Generic.List<Pump>();
    [XmlElement( "Pump" )]
    public List<Pump> Pumps
    {
      get { return this.pumps; }
      set { this.pumps = value; }
    }

    [ScriptIgnore]
    public int NumberOfPumps
    {
      get
      {
        return this.pumps.Count;
      }
    }

    [XmlElement("Computation")]
    [ScriptIgnore]
    public List<CompositeDataPoint> Computations { get; set; }
    
    /// <summary>
    /// True as soon as any enabled pump has a data point flagged for the summary; disabled pumps
    /// are never inspected.
    /// </summary>
    [ScriptIgnore]
    [XmlIgnore]
    public bool HasSummaryItems
    {
      get
      {
        foreach( Pump p in this.Pumps )
        {
          if( p.Enabled )
          {
            foreach( DataPoint dp in p.AllDataPoints )
            {
              if( dp.ShowInSummary )
                return true;
            }
          }
        }
        return false;
      }
    }

    public bool ShouldSerializeCompuations()
    {
      return Computations != null && Computations.Count > 0;
    }

    /// <summary>
    /// count sets only the initial capacity, so the list still starts empty. Both constructors
    /// apply the same defaults.
    /// </summary>
    public PumpCollection( int count )
    {
      this.pumps = new System.Collections.Generic.List<Pump>( count );
      Computations = new System.Collections.Generic.List<CompositeDataPoint>();
      this.BC1Timeout = DEFAULT_BC1_TIMEOUT;
      BC1DESKey = default( MAC );
      BC1PairedWith = default( MAC );
    }
    public PumpCollection()
    {
      this.pumps = new System.Collections.Generic.List<Pump>();
      Computations = new System.Collections.Generic.List<CompositeDataPoint>();
      this.BC1Timeout = DEFAULT_BC1_TIMEOUT;
      BC1DESKey = default( MAC );
      BC1PairedWith = default( MAC );
    }

    /// <summary>
    /// Passes the hook to each pump in list order; Read invokes it right after deserialization.
    /// </summary>
    public void PostDeserialize()
    {
      foreach( Pump p in this.Pumps )
        p.PostDeserialize();
    }

    public void PreSerialize()
    {
      foreach( Pump p in this.Pumps )
        p.PreSerialize();
    }

    /// <summary>
    /// An out-of-range index throws, as List indexing does.
    /// </summary>
    public Pump this[int index]
    {
      get
      {
        return this.pumps[index];
      }
      set
      {
        this.pumps[index] = value;
      }
    }
    /// <summary>
    /// Returns the first pump that has the given ID and is enabled, or null. A disabled pump with a
    /// matching ID is skipped.
    /// </summary>
    public Pump GetPumpByID( byte ID )
    {
      Pump found = null;
      for( int idx = 0; idx < this.NumberOfPumps; ++idx )
      {
        if( ID == this.pumps[idx].ID && this.pumps[idx].Enabled )
        {
          found = this.pumps[idx];
          break;
        }
      }
      return found;
    }
    public void Add( Pump pump )
    {
      this.pumps.Add( pump );
    }

    /// <summary>
    /// Returns -1 when the pump is not in the list.
    /// </summary>
    public int IndexOf( Pump pump )
    {
      int index = -1;
      for( int idx = 0; idx < this.pumps.Count; ++idx )
      {
        if( pump == this.pumps[idx] )
        {
          index = idx;
          break;
        }
      }
      return index;
    }

    /// <summary>
    /// The first pump in an empty collection is named LEAD. Later pumps get BOOST plus one more
    /// than the highest trailing number in existing names, so LEAD and BOOST 2 lead to BOOST 3. The
    /// new pump is not added to the list here.
    /// </summary>
    public Pump CreateNew()
    {
      Pump pump = new Pump();
      if( NumberOfPumps == 0 )
        pump.Name = "LEAD";
      else
        pump.Name = "BOOST " + this.UnusedIndex().ToString();
      pump.ID = this.UnusedEngineID();
      return pump;
    }

    /// <summary>
    /// The copy always gets a BOOST name and a fresh ID, even when the source is the lead pump.
    /// </summary>
    public Pump CreateCopy( Pump from )
    {
      return new Pump( from ) {
        Name = "BOOST " + this.UnusedIndex().ToString(),
        ID = this.UnusedEngineID()
      };
    }
    /// <summary>
    /// Returns the lowest ID from 1 to 127 not used by any pump, including disabled ones, so IDs 1,
    /// 2 and 4 give 3. When every ID is taken it returns 0.
    /// </summary>
    private byte UnusedEngineID()
    {
      HashSet<int> usedIDs = new HashSet<int>();
      foreach( Pump p in Pumps )
      {
        if( !usedIDs.Contains( p.ID ) )
          usedIDs.Add( p.ID );
      }
      for( int i = 1; i < 128; ++i )
        if( !usedIDs.Contains( i ) )
          return (byte)i;
      return byte.MinValue;
    }

    /// <summary>
    /// Takes the largest number at the end of any pump name and adds one, so LEAD and BOOST 5 give
    /// 6, and names with no digits give 1. Digit runs too large for an int fail TryParse and are
    /// ignored.
    /// </summary>
    private int UnusedIndex()
    {
      int index = 0;
      Regex Rex = new Regex( @"(\d+)$" );
      foreach( Pump p in this.Pumps )
      {
        Match M = Rex.Match( p.Name );
        if( M.Success && M.Captures.Count > 0 )
        {
          int thisVal;
          if( int.TryParse( M.Captures[0].Value, out thisVal ) )
          {
            if( thisVal > index )
              index = thisVal;
          }
        }
      }

      return index + 1;
    }

    /// <summary>
    /// Returns the pump to select next: the one now at the removed position, or else the one before
    /// it, or null when the list is empty. For example, removing index 2 of three pumps leaves two,
    /// so index 1 is returned.
    /// </summary>
    public Pump Remove( Pump instance )
    {
      if( instance == null ) return null;

      // remove the specified instance from the collection
      int selectedIndex = this.Pumps.IndexOf( instance );
      if( selectedIndex >= 0 )
        this.Pumps.RemoveAt( selectedIndex );
      // Select the pump now at that position, or the previous one
      if( this.Pumps.Count == 0 )
      {
        return null;
      }
      else
      {
        if( selectedIndex < this.Pumps.Count ) return this.Pumps[ selectedIndex ];
        return this.Pumps[ selectedIndex - 1 ];
      }
    }

    /// <summary>
    /// Returns null when no pump has a matching UniqueID.
    /// </summary>
    public Pump GetPumpByUniqueID( string uniqueID )
    {
      return this.Pumps.Find( x => x.UniqueID == uniqueID );
    }

    /// <summary>
    /// Built once for the type and shared by Write and Read.
    /// </summary>
    static readonly XmlSerializer serializer = new XmlSerializer( typeof( Norvator.Common.Data.PumpCollection ) );
    public void Write( Stream stream )
    {
      this.PreSerialize();
      XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
      // ommit namespace declaration since we're probably basically duplicating the schema here
      ns.Add( "", "" );
      // CloseOutput is true, so disposing the XmlWriter also closes the stream the caller passed
      // in.
      XmlWriterSettings settings = new XmlWriterSettings()
      {
        Encoding = Encoding.UTF8,
        CloseOutput = true,
        Indent = true,
        IndentChars = "  "
      };
      using( XmlWriter xw = System.Xml.XmlWriter.Create( stream, settings ) )
        serializer.Serialize( xw, this, ns );
    }

    public static Norvator.Common.Data.PumpCollection Read( Stream stream )
    {
      Norvator.Common.Data.PumpCollection collection = null;
      XmlReaderSettings settings = new XmlReaderSettings();
      // The default reader settings leave the caller's stream open after the reader is disposed.
      using( XmlReader reader = XmlReader.Create( stream, settings ) )
      {
        collection = (Norvator.Common.Data.PumpCollection) serializer.Deserialize( reader );
      if( collection != null )
        collection.PostDeserialize();
      }
      return collection;
    }

    public void SafeWriteToAppData()
    {
      string basedir = AppHelper.GetProgramDataDirectory( "BC2 Tablet Interface" );
      string configPath = Path.Combine( basedir, "config.xml" );
      // The temp file sits in the same folder, named with a ~ prefix and a UTC timestamp to the
      // second.
      string tempConfigPath = Path.Combine( basedir,
        DateTime.UtcNow.ToString( "~yyyyMMdd_HHmmss_" ) + "config.xml" );
      using( FileStream writer =
        new FileStream( tempConfigPath, FileMode.Create, FileAccess.Write ) )
      {
        this.Write( writer );
      }
      // The temp file is marked hidden and system while it exists.
      File.SetAttributes( tempConfigPath,
        File.GetAttributes( tempConfigPath ) | FileAttributes.Hidden | FileAttributes.System );
      string tempConfigChecksum = ByteHelper.SHA1( tempConfigPath );
      // An ordinal match of the two hashes means the content is unchanged, so no backup or copy is
      // made and only the temp file is deleted.
      if( string.CompareOrdinal( ByteHelper.SHA1( configPath ), tempConfigChecksum ) != 0 )
      {
        // create a permanent backup
        DateTime now = DateTime.UtcNow;
        // Backups are grouped in year and month folders under config-backups and named by the UTC
        // time to the second.
        string bkupDir = Path.Combine( basedir, "config-backups", now.ToString( "yyyy" ), now.ToString( "MM" ) );
        Directory.CreateDirectory( bkupDir );
        string permanentCopy = Path.Combine( bkupDir, now.ToString( "yyyyMMdd_HHmmss" ) + "_config.xml" );
        if( File.Exists( configPath ) )
        {
          File.Copy( configPath, permanentCopy );
        }
        // copy the new config to where the app expects it to be
        File.SetAttributes( tempConfigPath,
          File.GetAttributes( tempConfigPath ) & ~( FileAttributes.System | FileAttributes.Hidden ) );
        // The hidden and system flags were cleared from the temp file just above, so the file
        // copied over config.xml is not hidden.
        File.Copy( tempConfigPath, configPath, true );
      }
      // The temp file is removed whether or not config.xml was replaced.
      File.Delete( tempConfigPath );
    }

    public static Norvator.Common.Data.PumpCollection ReadFromAppData()
    {
      Norvator.Common.Data.PumpCollection collection = null;
      string configPath = Path.Combine(
        AppHelper.GetProgramDataDirectory( "BC2 Tablet Interface" ), "config.xml" );
      // FileMode.Open throws if config.xml does not exist; there is no fallback to an empty
      // collection.
      using( FileStream reader = new FileStream( configPath, FileMode.Open ) )
      {
        collection = Norvator.Common.Data.PumpCollection.Read( reader );
      }
      return collection;
    }
  }
}
