/*
 * Holds the settings of three logging destinations (a log file, a network host and an HTTP
 * endpoint), parses them from an option string and writes them back out in the same bracketed
 * form. The shared base class keeps the active flag and the owner, splits an option string and
 * hands each name/value pair to a virtual ProcessOption, and tells the owner of every real change.
 * Each subclass overrides Clear for its defaults, ProcessOption for its option names, Validate for
 * required fields, AsString for output and Assign for copying. Each nested factory class is
 * created once in its static constructor, links to its parent factory and builds instances through
 * CreateInstance.
 */
namespace Ralrevex.CodeSiteLogging.Vcl 
{
 using System;
 using System.ComponentModel;
 using System.Reflection;
 using System.Runtime.InteropServices;

 using Borland.Vcl;
 using Borland.Vcl.Units;
 using Borland.Delphi;

 public partial class TBaseDestination: System.MarshalByRefObject, IPersistent 
 {
 /// <summary>
 /// Always throws. The message is formatted from this destination's name and the name of the
 /// setting that failed, so callers never continue past it.
 /// </summary>
 protected internal void InvalidDestination( [In] string Parameter)
  {
   throw  ECodeSiteInvalidDestination.CreateFmt(ECodeSiteInvalidDestination.InvalidDestinationMetaclass.InvalidDestinationClass, Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.sInvalidDestination, new object[] { FDestName, Parameter }); 
  }


 /// <summary>
 /// Always throws. It is used for an option name the destination does not recognise, with the same
 /// destination-name-first argument order as above.
 /// </summary>
 protected internal void InvalidDestinationOption( [In] string Parameter)
  {
   throw  ECodeSiteInvalidDestination.CreateFmt(ECodeSiteInvalidDestination.InvalidDestinationMetaclass.InvalidDestinationClass, Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.sInvalidDestinationOption, new object[] { FDestName, Parameter }); 
  }


 /// <summary>
 /// Takes a 1-based substring, clamped at both ends. For example, ("abcdef", 2, 3) gives "bcd", and
 /// ("abc", 2, 10) gives "bc". Empty is returned when Count is zero or less, when Index is past the
 /// end, or when Value is null.
 /// </summary>
 protected static string CopyString(string Value, int Index, int Count)
  {
  int  len = (Value == null?0:Value.Length);
  if ( Index < 1 ) 
   Index = 1;
  if ( Count <= 0 || Index > len ) 
   return "";
  if ( Count > len - Index + 1 ) 
   Count = len - Index + 1;
  return Value.Substring(Index - 1, Count);
  }

 /// <summary>
 /// Does nothing by default. Subclasses throw through InvalidDestination when an active destination
 /// lacks a required field.
 /// </summary>
 protected internal virtual void Validate()
  {
  }

 /// <summary>
 /// Resets to defaults without calling Changed. Overrides call this first and then set their own
 /// fields.
 /// </summary>
 protected internal virtual void Clear()
  {
  FActive =  false;
  }

 /// <summary>
 /// Forwards the change to the owner. With no owner, nothing is notified.
 /// </summary>
 protected internal virtual void Changed()
  {
  if ( FOwner != null ) 
  FOwner.Changed(); 
  }


 /// <summary>
 /// Splits the text on semicolons that are outside square brackets and passes each name=value piece
 /// to ProcessOption. For example, "A=1;B=[x;y]" becomes "A=1" and "B=[x;y]", because depth stays
 /// above zero between the brackets.
 /// </summary>
 protected internal void SetOptions( [In] string Value)
  {

  int  p, depth;
  string  s;
  TStrings  Options;
  // The trailing semicolon makes the last option end like every other one, so the scan loop always
  // finds a terminator.
  s = Value+";";
  Options = new TStringList();
  try 
  {
  do 
  {
   p = 1;
   depth = 0;
   // The loop stops at the first semicolon met at depth zero. With "A=1;B=2;" it stops at p=4, so
   // "A=1" is taken and s becomes "B=2;".
   while ( p < (s == null?0:s.Length) && (s[p-1] != ';' || depth > 0) )
   {
    p++;
    if ( s[p-1] == '[' ) 
    depth++;
    else if ( s[p-1] == ']' ) 
    depth--;
   }

   if ( p > 0 ) 
   {
    Options.Add(CopyString(s,1 ,p-1)); 
    s = CopyString(s,p+1 ,Int32.MaxValue); 
   }
  }

  while ( (s == null?0:s.Length) != 0);
  for (int i = 0; i <= Options.Count - 1; i++)
  {
  string  aName,aValue;
  // Values looks up by name, so a repeated option name passes the value of its first occurrence
  // each time it is processed.
  aName = Options.get_Names(i);
  aValue = Options.get_Values(aName);
  ProcessOption(aName,aValue);
  }

  }
  finally
  {
  // Runs even when ProcessOption throws on a bad option, so the list is released either way.
  Options.Free(); 
  };

  }

 protected internal virtual void ProcessOption( [In] string Option,  [In] string Value)
  {
  }

 /// <summary>
 /// Owner notification fires only on a real change, so setting the same value twice notifies once.
 /// </summary>
 protected internal void SetActive( bool Value)
  {

  if ( FActive != Value ) 
  {
  FActive = Value;
  Changed();
  }

  }

	/// <summary>
	/// Clear is virtual, so the subclass override runs here, before the subclass constructor body.
	/// Subclasses therefore set FDestName after this constructor returns.
	/// </summary>
	public TBaseDestination(TCodeSiteDestination AOwner)
	{
	 TPersistentHelper.Create(this);
		FOwner = AOwner;
		Clear();
	}

	/// <summary>
	/// Only Active is copied here. Subclass overrides call this first and then copy their own
	/// settings. A source that is not a destination goes to the helper.
	/// </summary>
	public virtual void Assign(System.MarshalByRefObject Source) 
	{
	 if (  Source is TBaseDestination ) 
	 {
		Active = ( Source as TBaseDestination).Active;
	 }

	 else
	  TPersistentHelper.Assign(this, Source);
	}

	/// <summary>
	/// An inactive destination renders as an empty string, so it drops out of any combined
	/// destination text.
	/// </summary>
	public virtual string AsString()
	{
		var result = "";
		if ( FActive ) 
		result = FDestName; 
		return result;
	}

 [Browsable(false)]
 public string DestName
	{
		get
		{
		 return FDestName;
		}
	}

 [Browsable(true)]
 [DefaultValue(  false )]
 public  bool Active
	{
		get
		{
		 return FActive;
		}

		set
		{
		 SetActive(value);
		}
	}
 /// <summary>
 /// The explicit IPersistent members below route to these virtual methods, so a subclass override
 /// takes effect through the interface too.
 /// </summary>
 protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
 {
  TPersistentHelper.AssignTo(this,Dest);
 }

 void IPersistent.AssignTo(System.MarshalByRefObject Dest)
 {
  this.AssignTo(Dest);
 }

 protected internal virtual void DefineProperties(TFiler Filer)
 {
  TPersistentHelper.DefineProperties(this,Filer);
 }

 void IPersistent.DefineProperties(TFiler Filer)
 {
  this.DefineProperties(Filer);
 }

 protected internal virtual System.MarshalByRefObject GetOwner()
 {
  return TPersistentHelper.GetOwner(this);
 }

 System.MarshalByRefObject IPersistent.GetOwner()
 {
  return this.GetOwner();
 }

 public virtual string GetNamePath()
 {
  return TPersistentHelper.GetNamePath(this);
 }

 public virtual IDesignerNotify GetRootDesigner()
 {
  return TPersistentHelper.GetRootDesigner(this);
 }
 /// <summary>
 /// These members pass straight to TObjectHelper, passing either the instance or the factory class
 /// reference as Self.
 /// </summary>
 public void Free()
 {
  TObjectHelper.Free(this);
 }
 [return: TAliasType(typeof(ObjectClass))]
 public ObjectClass ClassType()
 {
  return TObjectHelper.ClassType(this);
 }
 [TMethod((uint)MethodKind.mkClassProcedure)]
 public static string ClassName( BaseDestinationFactory Self)
 {
  return TObjectHelper.ClassName(Self);
 }
 [TMethod((uint)MethodKind.mkClassProcedure)]
 public static bool ClassNameIs( BaseDestinationFactory Self,  [In] string Name)
 {
  return TObjectHelper.ClassNameIs(Self, Name);
 }
 [TMethod((uint)MethodKind.mkClassProcedure)]
 [return: TAliasType(typeof(ObjectClass))]
 public static ObjectClass ClassParent( BaseDestinationFactory Self)
 {
  return TObjectHelper.ClassParent(Self);
 }
 [TMethod((uint)MethodKind.mkClassProcedure)]
 public static Type ClassInfo( BaseDestinationFactory Self)
 {
  return TObjectHelper.ClassInfo(Self);
 }
 [TMethod((uint)MethodKind.mkClassProcedure)]
 public static bool InheritsFrom( BaseDestinationFactory Self,  ObjectClass AClass)
 {
  return TObjectHelper.InheritsFrom(Self, AClass);
 }
 [TMethod((uint)MethodKind.mkClassProcedure)]
 public static MemberInfo MethodAddress( BaseDestinationFactory Self,  [In] string AName)
 {
  return TObjectHelper.MethodAddress(Self, AName);
 }
 [TMethod((uint)MethodKind.mkClassProcedure)]
 public static string MethodName( BaseDestinationFactory Self,  MemberInfo ACode)
 {
  return TObjectHelper.MethodName(Self, ACode);
 }
 public object FieldAddress( [In] string AName)
 {
  return TObjectHelper.FieldAddress(this, AName);
 }
 public void Dispatch(ref object Message)
 {
  TObjectHelper.Dispatch(this, ref Message);
 }

 /// <summary>
 /// Forces the CodeSiteLogging unit's class constructor to run, so its static state, including the
 /// message strings passed to CreateFmt, is ready before this type is used.
 /// </summary>
 static TBaseDestination()
 {
  System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
 }
 [CLSCompliant(false)]
 [ComVisible(false)]
 public partial class BaseDestinationFactory : ObjectClass
 {
  /// <summary>
  /// Records which type this class reference stands for.
  /// </summary>
  public BaseDestinationFactory()
  {
   FInstanceTypeHandle = typeof(TBaseDestination).TypeHandle;
  }

  /// <summary>
  /// Creates the single class-reference object, then runs the destination's own class constructor.
  /// </summary>
  static BaseDestinationFactory()
  {
   BaseDestinationClass = new TBaseDestination.BaseDestinationFactory();
   System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TBaseDestination).TypeHandle);
  }

  public virtual  object CreateInstance(TCodeSiteDestination AOwner) 
 {
   return new TBaseDestination(AOwner);
 }
 }
 }

 public partial class TLogFileDestination: TBaseDestination 
 {
 /// <summary>
 /// An active file destination needs a file name. The path may stay empty.
 /// </summary>
 protected internal override void Validate()
  {

  if ( Active && string.IsNullOrEmpty(FileName)  ) 
   InvalidDestination("FileName"); 
  }

 protected internal override void Clear()
  {
  base.Clear();
  FFilePath = "";
  FFileName = "";
  FMaxSize = 0;
  FMaxParts = 0;
  FLogByDate = false;
  // This default format is left out of AsString when the current format equals it ignoring case.
  FLogByDateFormat = "yyyymmdd";
  }

 /// <summary>
 /// Expands a "$(Name)" prefix and always returns the path with a trailing delimiter. For example,
 /// "$(MyDocs)\Logs" gives Variable "MyDocs" and Extra "Logs": Extra starts two characters after
 /// ")" and skips the delimiter. The result is the Documents folder plus "\Logs\".
 /// </summary>
 protected internal string ExpandFilePath( [In] string FilePath)
  {

  int  p;
  string  Path;

  Path = FilePath;
  p = Borland.Delphi.Units.System.Pos("$(", Path);
  if ( p > 0 ) 
  {
   p = Borland.Delphi.Units.System.Pos(")", Path);
   // A "$(" without a closing parenthesis throws here.
   if ( p <= 0 ) 
    InvalidDestination("FilePath"); 
   // The name is read from the third character on, so the "$(" is treated as the start of the
   // path.
   string  Variable = CopyString(Path,3 ,p-3);
   string  Extra = CopyString(Path,p+2 ,Int32.MaxValue);
   if ( SysUtils.AnsiSameText(Variable, "MyDocs") ) 
    Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); 
   else
   if ( SysUtils.AnsiSameText(Variable, "AppExeDir") ) 
    Path = SysUtils.ExtractFilePath(Borland.Delphi.Units.System.ParamStr(0)); 
   else
   if ( Variable[0] == '%' ) 
   {
    // A name written as %NAME% is read from the environment. For "%TEMP%", the inner "TEMP" is
    // looked up.
    if ( Variable[ (Variable == null?0:Variable.Length) - 1] == '%' ) 
    {
     string  SystemVariable = CopyString(Variable,2 ,(Variable == null?0:Variable.Length) - 2);
     Path = SysUtils.GetEnvironmentVariable(SystemVariable); 
    }

   }


   if ( !string.IsNullOrEmpty(Extra) ) 
    Path = SysUtils.IncludeTrailingPathDelimiter(Path)+ Extra; 
  }


  Path = SysUtils.IncludeTrailingPathDelimiter(Path);
  return Path;
  }

 /// <summary>
 /// Option names match ignoring case. Path is split into a directory and a file name. Numbers that
 /// cannot be parsed become 0, and an unparsable LogByDate becomes false. Any other name throws.
 /// </summary>
 protected internal override void ProcessOption( [In] string Option,  [In] string Value)
  {

  if ( SysUtils.AnsiSameText(Option, "Path") ) 
  {
   FFilePath = SysUtils.ExtractFilePath(Value);
   FFileName = SysUtils.ExtractFileName(Value);
  }

  else
  if ( SysUtils.AnsiSameText(Option, "MaxSize") ) 
   FMaxSize = SysUtils.StrToIntDef(Value, 0); 
  else
  if ( SysUtils.AnsiSameText(Option, "MaxParts") ) 
   FMaxParts = SysUtils.StrToIntDef(Value, 0); 
  else
  if ( SysUtils.AnsiSameText(Option, "LogByDate") ) 
   FLogByDate = SysUtils.StrToBoolDef(Value, false, false); 
  else
  if ( SysUtils.AnsiSameText(Option, "LogByDateFormat") ) 
   FLogByDateFormat = Value; 
  else
   InvalidDestinationOption(Option); 
  }

 /// <summary>
 /// Sets the name after the base constructor's Clear, so Clear does not overwrite it.
 /// </summary>
 public TLogFileDestination(TCodeSiteDestination AOwner)
  : base(AOwner)
  {
  FDestName = "File";
  }

 /// <summary>
 /// Copies through the property setters, so each field that differs calls Changed.
 /// </summary>
 public override void Assign(System.MarshalByRefObject Source)
  {
  base.Assign(Source);
  if (  Source is TLogFileDestination ) 
  {
   FilePath = ( Source as TLogFileDestination).FilePath;
   FileName = ( Source as TLogFileDestination).FileName;
   MaxSize = ( Source as TLogFileDestination).MaxSize;
   MaxParts = ( Source as TLogFileDestination).MaxParts;
   LogByDate = ( Source as TLogFileDestination).LogByDate;
   LogByDateFormat = ( Source as TLogFileDestination).LogByDateFormat;
  }

  }

 /// <summary>
 /// The path is written expanded, not as entered. For example, with path "$(MyDocs)\Logs", file
 /// "app.csl", MaxSize 1024 and MaxParts 5, the output is
 /// "File[Path=&lt;Documents&gt;\Logs\app.csl;MaxSize=1024;MaxParts=5]".
 /// </summary>
 public override string AsString()
  {
  var result = "";
  if ( Active ) 
  {
   result = FDestName+ "[Path="+ ExpandFilePath(FFilePath)+ FFileName;
   if ( FMaxSize > 0 ) 
   {
    result = result+ ";MaxSize="+ SysUtils.IntToStr(FMaxSize); 
    // MaxParts is written only when MaxSize is positive, even if MaxParts is set on its own.
    if ( FMaxParts > 0 ) 
     result = result+ ";MaxParts="+ SysUtils.IntToStr(FMaxParts); 
   }

   if ( FLogByDate ) 
   {
    result = result+ ";LogByDate=true"; 
    if ( string.CompareOrdinal(SysUtils.UpperCase(FLogByDateFormat), "YYYYMMDD") != 0  ) 
     result = result+ ";LogByDateFormat="+ FLogByDateFormat; 
   }

   result = result+ "]";
  }

  return result;
  }

 /// <summary>
 /// This and the setters below compare ordinally and call Changed only when the value really
 /// differs.
 /// </summary>
 public  void SetFilePath( [In] string Value)
  {

  if ( string.CompareOrdinal(FFilePath, Value) != 0  ) 
  {
  FFilePath = Value;
  Changed();
  }

  }

 public  void SetFileName( [In] string Value)
  {

  if ( string.CompareOrdinal(FFileName, Value) != 0  ) 
  {
  FFileName = Value;
  Changed();
  }

  }

 public  void SetMaxSize( int Value)
  {

  if ( FMaxSize != Value ) 
  {
  FMaxSize = Value;
  Changed();
  }

  }

 public  void SetMaxParts( int Value)
  {

  if ( FMaxParts != Value ) 
  {
  FMaxParts = Value;
  Changed();
  }

  }

 public  void SetLogByDate( bool Value)
  {

  if ( FLogByDate != Value ) 
  {
  FLogByDate = Value;
  Changed();
  }

  }

 public  void SetLogByDateFormat( [In] string Value)
  {

  if ( string.CompareOrdinal(FLogByDateFormat, Value) != 0  ) 
  {
  FLogByDateFormat = Value;
  Changed();
  }

  }

 /// <summary>
 /// Each property setter goes through its Set method, so a change from the designer or from Assign
 /// notifies the owner.
 /// </summary>
 [Browsable(true)]
 public string FilePath
	{
		get
		{
		 return FFilePath;
		}

		[param: In]
		set
		{
		 SetFilePath(value);
		}
	}

 [Browsable(true)]
 public string FileName
	{
		get
		{
		 return FFileName;
		}

		[param: In]
		set
		{
		 SetFileName(value);
		}
	}


 [Browsable(true)]
 [DefaultValue(0)]
 public  int MaxSize
	{
		get
		{
		 return FMaxSize;
		}

		set
		{
		 SetMaxSize(value);
		}
	}

 [Browsable(true)]
 [DefaultValue(0)]
 public  int MaxParts
	{
		get
		{
		 return FMaxParts;
		}

		set
		{
		 SetMaxParts(value);
		}
	}

 [Browsable(true)]
 [DefaultValue(  false )]
 public  bool LogByDate
	{
		get
		{
		 return FLogByDate;
		}

		set
		{
		 SetLogByDate(value);
		}
	}

 [Browsable(true)]
 public string LogByDateFormat
	{
		get
		{
		 return FLogByDateFormat;
		}

		[param: In]
		set
		{
		 SetLogByDateFormat(value);
		}
	}

 /// <summary>
 /// Makes sure the shared unit is initialised before this type is used, as the base class does.
 /// </summary>
 static TLogFileDestination()
 {
  System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
 }
 [CLSCompliant(false)]
 [ComVisible(false)]
 public partial class LogFileDestinationFactory : TBaseDestination.BaseDestinationFactory
 {
  /// <summary>
  /// Links this class reference to the base factory as its parent.
  /// </summary>
  public LogFileDestinationFactory()
  {
   FInstanceTypeHandle = typeof(TLogFileDestination).TypeHandle;
   FClassParent = TBaseDestination.BaseDestinationFactory.BaseDestinationClass;
  }

  /// <summary>
  /// Creates the single class reference, then runs the destination's class constructor.
  /// </summary>
  static LogFileDestinationFactory()
  {
   LogFileDestinationClass = new TLogFileDestination.LogFileDestinationFactory();
   System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TLogFileDestination).TypeHandle);
  }

  public virtual  object CreateInstance(TCodeSiteDestination AOwner) 
 {
   return new TLogFileDestination(AOwner);
 }
 }
 }

 public partial class TNetworkDestination: TBaseDestination 
 {
 /// <summary>
 /// An active network destination needs a host. The default "localhost" set by Clear meets this
 /// check until the host is cleared.
 /// </summary>
 protected internal override void Validate()
  {

  if ( Active && string.IsNullOrEmpty(FHost)  ) 
   InvalidDestination("Host"); 
  }

 /// <summary>
 /// Port 0 is the default, and AsString still writes it out.
 /// </summary>
 protected internal override void Clear()
  {
  base.Clear();
  FHost = "localhost";
  FRemoteDestinationString = "Viewer";
  FPort = 0;
  }

 /// <summary>
 /// The RemoteDestinationDetails option fills the RemoteDestinationString property. Any name not
 /// listed here throws.
 /// </summary>
 protected internal override void ProcessOption( [In] string Option,  [In] string Value)
  {

  if ( SysUtils.AnsiSameText(Option, "Host") ) 
   FHost = Value; 
  else
  if ( SysUtils.AnsiSameText(Option, "Port") ) 
   FPort = SysUtils.StrToIntDef(Value, 0); 
  else
  if ( SysUtils.AnsiSameText(Option, "RemoteDestinationDetails") ) 
   FRemoteDestinationString = Value; 
  else
   InvalidDestinationOption(Option); 
  }

 /// <summary>
 /// Relies on the base constructor, whose Clear call fills in the host and remote defaults.
 /// </summary>
 public TNetworkDestination(TCodeSiteDestination AOwner)
  : base(AOwner)
  {
  }

 public override void Assign(System.MarshalByRefObject Source)
  {
  base.Assign(Source);
  if (  Source is TNetworkDestination ) 
  {
   Host = ( Source as TNetworkDestination).Host;
   Port = ( Source as TNetworkDestination).Port;
   RemoteDestinationString = ( Source as TNetworkDestination).RemoteDestinationString;
  }

  }

 /// <summary>
 /// With defaults, the output is the name followed by
 /// "[Host=localhost;Port=0;RemoteDestinationDetails=Viewer]". The details part is omitted only
 /// when that string is empty.
 /// </summary>
 public override string AsString()
  {
  var result = "";
  if ( Active ) 
  {
   result = FDestName+ "[Host="+ FHost;
   result = result+ ";Port="+ SysUtils.IntToStr(FPort);
   if ( !string.IsNullOrEmpty(FRemoteDestinationString)  ) 
    result = result+ ";RemoteDestinationDetails="+ FRemoteDestinationString; 
   result = result+ "]";
  }

  return result;
  }

 public  void SetHost( [In] string Value)
  {

  if ( string.CompareOrdinal(FHost, Value) != 0  ) 
  {
  FHost = Value;
  Changed();
  }

  }

 public  void SetPort( int Value)
  {

  if ( FPort != Value ) 
  {
  FPort = Value;
  Changed();
  }

  }

 public  void SetRemoteDestinationString( [In] string Value)
  {

  if ( string.CompareOrdinal(FRemoteDestinationString, Value) != 0  ) 
  {
  FRemoteDestinationString = Value;
  Changed();
  }

  }

 [Browsable(true)]
 public string Host
	{
		get
		{
		 return FHost;
		}

		[param: In]
		set
		{
		 SetHost(value);
		}
	}

 [Browsable(true)]
 [DefaultValue(0)]
 public  int Port
	{
		get
		{
		 return FPort;
		}

		set
		{
		 SetPort(value);
		}
	}

 [Browsable(true)]
 public string RemoteDestinationString
	{
		get
		{
		 return FRemoteDestinationString;
		}

		[param: In]
		set
		{
		 SetRemoteDestinationString(value);
		}
	}

 static TNetworkDestination()
 {
  System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
 }
 [CLSCompliant(false)]
 [ComVisible(false)]
 public partial class NetworkDestinationFactory : TBaseDestination.BaseDestinationFactory
 {
  public NetworkDestinationFactory()
  {
   FInstanceTypeHandle = typeof(TNetworkDestination).TypeHandle;
   FClassParent = TBaseDestination.BaseDestinationFactory.BaseDestinationClass;
  }

  static NetworkDestinationFactory()
  {
   NetworkDestinationClass = new TNetworkDestination.NetworkDestinationFactory();
   System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TNetworkDestination).TypeHandle);
  }

  public virtual  object CreateInstance(TCodeSiteDestination AOwner) 
 {
   return new TNetworkDestination(AOwner);
 }
 }
 }

 public partial class THttpDestination: TBaseDestination 
 {
 /// <summary>
 /// An active HTTP destination needs a URL. An empty alias is filled with "Default" directly,
 /// without calling Changed. A proxy server needs a nonzero proxy port.
 /// </summary>
 protected internal override void Validate()
  {

  if ( Active ) 
  {
   if ( string.IsNullOrEmpty(FURL)  ) 
    InvalidDestination("URL"); 
   if ( string.IsNullOrEmpty(FAlias)  ) 
    FAlias = "Default"; 
   if ( !string.IsNullOrEmpty(FProxyServer) &&  FProxyPort == 0 ) 
    InvalidDestination("ProxyPort"); 
  }

  }

 /// <summary>
 /// Every HTTP setting starts empty or zero, so Validate fails for an active destination until a
 /// URL is given.
 /// </summary>
 protected internal override void Clear()
  {
  base.Clear();
  FURL = "";
  FAlias = "";
  FProxyServer = "";
  FProxyPort = 0;
  FProxyUsername = "";
  FProxyPassword = "";
  }

 /// <summary>
 /// The same case-insensitive matching applies as for the other destinations. ProxyPort falls back
 /// to 0 on unparsable text, and an unknown name throws.
 /// </summary>
 protected internal override void ProcessOption( [In] string Option,  [In] string Value)
  {

  if ( SysUtils.AnsiSameText(Option, "URL") ) 
   FURL = Value; 
  else
  if ( SysUtils.AnsiSameText(Option, "Alias") ) 
   FAlias = Value; 
  else
  if ( SysUtils.AnsiSameText(Option, "ProxyServer") ) 
   FProxyServer = Value; 
  else
  if ( SysUtils.AnsiSameText(Option, "ProxyPort") ) 
   FProxyPort = SysUtils.StrToIntDef(Value, 0); 
  else
  if ( SysUtils.AnsiSameText(Option, "ProxyUsername") ) 
   FProxyUsername = Value; 
  else
  if ( SysUtils.AnsiSameText(Option, "ProxyPassword") ) 
   FProxyPassword = Value; 
  else
   InvalidDestinationOption(Option); 
  }

 /// <summary>
 /// Sets the name after the base constructor's Clear has reset the HTTP fields.
 /// </summary>
 public THttpDestination(TCodeSiteDestination AOwner)
  : base(AOwner)
  {
  FDestName = "HTTP";
  }

 public override void Assign(System.MarshalByRefObject Source)
  {
  base.Assign(Source);
  if (  Source is THttpDestination ) 
  {
   URL = ( Source as THttpDestination).URL;
   Alias = ( Source as THttpDestination).Alias;
   ProxyServer = ( Source as THttpDestination).ProxyServer;
   ProxyPort = ( Source as THttpDestination).ProxyPort;
   ProxyUsername = ( Source as THttpDestination).ProxyUsername;
   ProxyPassword = ( Source as THttpDestination).ProxyPassword;
  }

  }

 /// <summary>
 /// URL and Alias are always written, even when empty. The proxy port, user name and password
 /// appear only when a proxy server is set. The user name and password are also each left out when
 /// empty.
 /// </summary>
 public override string AsString()
  {
  var result = "";
  if ( Active ) 
  {
   result = FDestName+ "[URL="+ FURL+ ";Alias="+ FAlias;
   if ( !string.IsNullOrEmpty(FProxyServer)  ) 
   {
    result = result+ ";ProxyServer="+ FProxyServer+ ";ProxyPort="+ SysUtils.IntToStr(FProxyPort); 
    if ( !string.IsNullOrEmpty(FProxyUsername)  ) 
     result = result+ ";ProxyUsername="+ FProxyUsername; 
    if ( !string.IsNullOrEmpty(FProxyPassword)  ) 
     result = result+ ";ProxyPassword="+ FProxyPassword; 
   }

   result = result+ "]";
  }

  return result;
  }

 /// <summary>
 /// Uses the same change-only notification as the other setters.
 /// </summary>
 public  void SetURL( [In] string Value)
  {

  if ( string.CompareOrdinal(FURL, Value) != 0  ) 
  {
  FURL = Value;
  Changed();
  }

  }

 public  void SetAlias( [In] string Value)
  {

  if ( string.CompareOrdinal(FAlias, Value) != 0  ) 
  {
  FAlias = Value;
  Changed();
  }

  }

 public  void SetProxyServer( [In] string Value)
  {

  if ( string.CompareOrdinal(FProxyServer, Value) != 0  ) 
  {
  FProxyServer = Value;
  Changed();
  }

  }

 public  void SetProxyPort( int Value)
  {

  if ( FProxyPort != Value ) 
  {
  FProxyPort = Value;
  Changed();
  }

  }

 public  void SetProxyUsername( [In] string Value)
  {

  if ( string.CompareOrdinal(FProxyUsername, Value) != 0  ) 
  {
  FProxyUsername = Value;
  Changed();
  }

  }

 public  void SetProxyPassword( [In] string Value)
  {

  if ( string.CompareOrdinal(FProxyPassword, Value) != 0  ) 
  {
  FProxyPassword = Value;
  Changed();
  }

  }

 [Browsable(true)]
 public string URL
	{
		get
		{
		 return FURL;
		}

		[param: In]
		set
		{
		 SetURL(value);
		}
	}

 [Browsable(true)]
 public string Alias
	{
		get
		{
		 return FAlias;
		}

		[param: In]
		set
		{
		 SetAlias(value);
		}
	}

 [Browsable(true)]
 public string ProxyServer
	{
		get
		{
		 return FProxyServer;
		}

		[param: In]
		set
		{
		 SetProxyServer(value);
		}
	}

 [Browsable(true)]
 [DefaultValue(0)]
 public  int ProxyPort
	{
		get
		{
		 return FProxyPort;
		}

		set
		{
		 SetProxyPort(value);
		}
	}

 [Browsable(true)]
 public string ProxyUsername
	{
		get
		{
		 return FProxyUsername;
		}

		[param: In]
		set
		{
		 SetProxyUsername(value);
		}
	}

 [Browsable(true)]
 public string ProxyPassword
	{
		get
		{
		 return FProxyPassword;
		}

		[param: In]
		set
		{
		 SetProxyPassword(value);
		}
	}

 static THttpDestination()
 {
  System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
 }
 [CLSCompliant(false)]
 [ComVisible(false)]
 public partial class HttpDestinationFactory : TBaseDestination.BaseDestinationFactory
 {
  /// <summary>
  /// Links this class reference to the base factory as its parent.
  /// </summary>
  public HttpDestinationFactory()
  {
   FInstanceTypeHandle = typeof(THttpDestination).TypeHandle;
   FClassParent = TBaseDestination.BaseDestinationFactory.BaseDestinationClass;
  }

  /// <summary>
  /// Creates the single class reference, then runs the destination's class constructor.
  /// </summary>
  static HttpDestinationFactory()
  {
   HttpDestinationClass = new THttpDestination.HttpDestinationFactory();
   System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(THttpDestination).TypeHandle);
  }

  public virtual  object CreateInstance(TCodeSiteDestination AOwner) 
 {
   return new THttpDestination(AOwner);
 }
 }
 }
}
