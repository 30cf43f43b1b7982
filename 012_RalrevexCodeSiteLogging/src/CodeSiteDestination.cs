/*
 * Holds a logger's routing settings and turns them into the text and hash code that the dispatcher
 * connection registers. CodeSiteDestination owns one object per target kind (viewer, log file,
 * TCP, UDP, HTTP and alias) plus free text. Each child's ToString gives a bracketed clause when
 * active and an empty string otherwise, and the owner joins the non-empty clauses with commas. A
 * setter that changes a value calls Changed, which climbs to the owner and recomputes
 * DestinationCode from the joined text unless a BeginUpdate is open. Validate checks each active
 * child and throws InvalidDestinationException when a required setting is missing.
 * StackTraceBuilder formats a call stack without the logging classes' own frames.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

namespace Ralrevex.CodeSiteLogging
{
    /// <summary>
    /// Each subclass sets fDestName in its constructor and overrides Clear, ToString, Clone and
    /// Validate as it needs.
    /// </summary>
    public abstract class BaseDestination
    {
        const string sInvalidDestination = "Invalid {0} Destination -- missing or incorrect {1} parameter";
        const string sInvalidDestinationOption = "Invalid {0} Destination Option -- unknown {1} parameter";

        private CodeSiteDestination fOwner;
        private bool fActive;
        protected string fDestName;

        public BaseDestination(CodeSiteDestination owner)
        {
            fOwner = owner;
            // Clear is virtual and runs here, before any subclass constructor body, so a subclass
            // Clear must only reset its own fields and cannot rely on values its constructor
            // assigns.
            Clear();
        }

        public virtual void Clear()
        {
            // Written directly rather than through Active, so clearing never calls Changed.
            fActive = false; 
        }

        public virtual void Changed()
        {
            // A destination with no owner just keeps its values; nothing gets recomputed.
            if (fOwner != null)
                fOwner.Changed();
        }

        public virtual Object Clone(CodeSiteDestination owner)
        {
            // Subclasses return a copy attached to the given owner; CodeSiteDestination.Clone
            // casts each result, so every child kind it holds overrides this.
            return null;
        }

        protected void InvalidDestination(string parameter)
        {
	        // For a TCP destination with no host this reads: Invalid TCP Destination -- missing or
	        // incorrect Host parameter.
            throw new InvalidDestinationException(string.Format(sInvalidDestination, fDestName, parameter));
        }

        protected void InvalidDestinationOption(string parameter)
        {
            throw new InvalidDestinationException(string.Format(sInvalidDestinationOption, fDestName, parameter));
        }

        public virtual void Validate()
        {
            return;
        }

        protected string DestName
        {
            get
            {
                return fDestName;
            }
        }

        public bool Active
        {
            get
            {
                return fActive;
            }
            set
            {
                // Assigning the current value does nothing, so repeated assignments do not
                // recompute the owner's code.
                if (fActive != value)
                {
                    fActive = value;
                    Changed();
                }
            }
        }

    } // BaseDestination

    public class AliasDestination : BaseDestination
    {
        private string fName;

        public AliasDestination(CodeSiteDestination owner) : base(owner)
        {
            fDestName = "Alias";
        }

        public override string ToString()
        {
            string result = "";
            if (Active)
            {
                // For Name Main this gives Alias[Name=Main]; an inactive alias gives an empty
                // string, which the owner skips.
                result = string.Format("{0}[Name={1}]", DestName, fName); 	
            }
            return result;
        }

        public override void Clear()
        {
            base.Clear();
	        fName = "";
        }

        public override Object Clone(CodeSiteDestination owner)
        {
	        AliasDestination ad = new AliasDestination(owner);
	        ad.Active = Active;
	        ad.Name = Name;
	        return ad;
        }

        public override void Validate()
        {
  	        if (!Active)
                return;
   	        // The name is required only while the alias is active.
   	        if (fName.Length == 0)
                InvalidDestination("Name");
        }

        public string Name
        {
	        get
	        {
		        return fName;
	        }
	        set
	        {
		        if (fName != value)
		        {
			        fName = value;
			        Changed(); 
		        }
	        }
        }
    } // AliasDestination

    public class InvalidDestinationException : ApplicationException
    {
        public InvalidDestinationException()
        {
        }

        public InvalidDestinationException(string message)
            : base(message)
        {
        }

        public InvalidDestinationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    } // InvalidDestinationException 
 
    /// <summary>
    /// Each child keeps this object as its owner, so any changed child setting ends in Changed
    /// here.
    /// </summary>
    public class CodeSiteDestination : ICloneable 
    {
        private ViewerDestination fViewer;
        private LogFileDestination fLogFile;
        private TcpDestination fTcp;
        private UdpDestination fUdp;
        private HttpDestination fHttp;
        private AliasDestination fAlias;
        /// <summary>
        /// Nesting depth of BeginUpdate; while above zero, Changed leaves fDestinationCode as it
        /// is.
        /// </summary>
        private int fUpdateCount;
        /// <summary>
        /// Hash of the last computed ToString text, compared by CodeSiteConnection with the code
        /// stored per dispatch ID to decide whether to register again.
        /// </summary>
        private int fDestinationCode;
        private string fAdditional = "";

        public CodeSiteDestination()
        {
            fViewer = new ViewerDestination(this);
            fLogFile = new LogFileDestination(this);
            fTcp = new TcpDestination(this);
            fUdp = new UdpDestination(this);
            fHttp = new HttpDestination(this);
            fAlias = new AliasDestination(this);
            fAdditional = "";
        }

        private void AppendString(ref string s, string t)
        {
	        // Empty clauses are skipped, so appending Viewer and then File[Path=x] to an empty
	        // string gives Viewer,File[Path=x] with no stray commas.
	        if (t.Length == 0)
                return;	
	        if (s.Length > 0)
		        s = s + "," + t;	
	        else
		        s = t;
        }

        private int GetDestinationCode(string s)
        {
	        // Equal settings text gives an equal code within one process, which the connection's
	        // comparison relies on; String.GetHashCode is not guaranteed to match across processes
	        // or framework builds.
	        return s.GetHashCode();
        }

        public override string ToString()
        {
	        // Clauses always come in this fixed order, so the same settings always give the same
	        // text and code.
	        string res = "";   
	        AppendString(ref res, fViewer.ToString());
	        AppendString(ref res, fLogFile.ToString());
	        AppendString(ref res, fTcp.ToString()); 
	        AppendString(ref res, fUdp.ToString());
	        AppendString(ref res, fHttp.ToString());
	        AppendString(ref res, fAlias.ToString());
	        AppendString(ref res, fAdditional);
	        return res;
        }

        public void Clear()
        {
	        fViewer.Clear();
	        fLogFile.Clear();
	        fTcp.Clear();
	        fUdp.Clear();
	        fHttp.Clear();
	        fAlias.Clear();
	        fAdditional = "";
        }

        public void BeginUpdate()
        {
	        fUpdateCount++;
        }

        public void EndUpdate()
        {
	        // Recomputes once the count is back at zero, so a batch of setter calls costs one
	        // hash; calls must be paired, since an extra EndUpdate leaves the count negative and
	        // Changed then stops updating.
	        fUpdateCount--;
	        Changed();
        }

        public void Changed()
        {
	        if (fUpdateCount == 0)
                fDestinationCode = GetDestinationCode(ToString());
        }

        public void Validate()
        {
	        // Each child returns early when inactive, so only enabled targets can throw, and the
	        // first failure stops the checks after it.
	        fViewer.Validate();
	        fLogFile.Validate();
	        fTcp.Validate();
	        fUdp.Validate();
	        fHttp.Validate();
	        fAlias.Validate();
        }

        public Object Clone()
        {
	        // The copy's constructor builds default children that are then replaced by clones
	        // attached to the copy, so later changes to the copy never touch this object's
	        // children.
	        CodeSiteDestination dest = new CodeSiteDestination();
	        dest.fViewer = (ViewerDestination) fViewer.Clone(dest);
	        dest.fLogFile = (LogFileDestination) fLogFile.Clone(dest);
	        dest.fTcp = (TcpDestination) fTcp.Clone(dest);
	        dest.fUdp = (UdpDestination) fUdp.Clone(dest);
	        dest.fHttp = (HttpDestination) fHttp.Clone(dest);
	        dest.fAlias = (AliasDestination) fAlias.Clone(dest);
	        dest.fAdditional = fAdditional;
	        dest.Changed();
	        return dest; 
        }

        public ViewerDestination Viewer
        {
	        get
	        {
		        return fViewer;
	        }
        }

        public LogFileDestination LogFile
        {
	        get
	        {
		        return fLogFile;
	        }
        }

        public TcpDestination TCP
        {
	        get
	        {
		        return fTcp;
	        }
        }

        public UdpDestination UDP
        {
	        get
	        {
		        return fUdp;
	        }    
        }

        public HttpDestination HTTP
        {
	        get
	        {
		        return fHttp;
	        }  
        }

        public AliasDestination Alias
        {
	        get
	        {
		        return fAlias;
	        }  
        }

        /// <summary>
        /// Free text added last, after a comma, and never validated.
        /// </summary>
        public string Additional
        {
   	        get
	        {
		        return fAdditional;
	        }
   	        set
	        {
		        if (fAdditional != value)
		        {
			        fAdditional = value;
			        Changed(); 
		        }
	        }
        }

        /// <summary>
        /// Stays 0 until Changed first runs with no update open.
        /// </summary>
        public int DestinationCode
        {
	        get
	        {
		        return fDestinationCode;
	        }
        }

    } // CodeSiteDestination

    /// <summary>
    /// Named destinations kept in key order; Add rejects any other value type with a plain
    /// Exception, and the string indexer gives null for an unknown name.
    /// </summary>
    public class CodeSiteDestinationList : SortedList
    {
        public CodeSiteDestination this[string name]
        {
            get
            {
                return (CodeSiteDestination)base[name];
            }
            set
            {
                base[name] = value;
            }
        }

        public override void Add(object key, object value)
        {
            if (!(value is CodeSiteDestination))
                throw new Exception("Invalid object"); 
            base.Add(key, value);
        }
    }

    public class HttpDestination : BaseDestination
    {
	    private string fURL;
	    private string fAlias;
	    private string fProxyServer;
	    private int fProxyPort;
	    private string fProxyUsername;
	    private string fProxyPassword;

        public HttpDestination(CodeSiteDestination owner) : base(owner)
        {
	        fDestName = "HTTP"; 
        }

        public override string ToString()
        {
	        string res = "";
	        if (Active)
	        {
		        // Parameters are joined with semicolons: URL u and Alias a give
		        // HTTP[URL=u;Alias=a], and adding ProxyServer p with ProxyPort 8080 inserts
		        // ;ProxyServer=p;ProxyPort=8080 before the closing bracket.
		        res = string.Concat(DestName, "[URL=", fURL,";Alias=", fAlias);
		        if (fProxyServer.Length > 0)
		        {
			        res = string.Concat(res, ";ProxyServer=",fProxyServer, ";ProxyPort=",fProxyPort.ToString()); 
			        // Credentials appear only when non-empty, and only alongside a proxy server.
			        if (fProxyUsername.Length > 0)
				        res = res + ";ProxyUsername=" + fProxyUsername;
			        if (fProxyPassword.Length > 0)
				        res = res +";ProxyPassword=" + fProxyPassword;            
		        }
		        res += "]";
	        }
	        return res;
        }

        public override void Clear()
        {
	        base.Clear();
	        fURL = "";
	        fAlias = "";
	        fProxyServer = "";
	        fProxyPort = 0;
	        fProxyUsername = "";
	        fProxyPassword = "";
        }

        public override Object Clone(CodeSiteDestination owner)
        {
	        HttpDestination http = new HttpDestination(owner);
	        http.Active = Active;
	        http.URL = URL;
	        http.Alias = Alias;
	        http.ProxyServer = ProxyServer;
	        http.ProxyPort = ProxyPort;
	        http.ProxyUsername = ProxyUsername;
	        http.ProxyPassword = ProxyPassword;
	        return http;
        }

        public override void Validate()
        {
	        if (!Active)
                return;
	        if (fURL.Length == 0)
                InvalidDestination("URL");
	        if (fAlias.Length == 0)
                fAlias = "Default";
	        // A proxy server needs a nonzero port; a port with no server is never checked or
	        // written.
	        if ((fProxyServer.Length > 0) && (fProxyPort == 0))
                InvalidDestination("ProxyPort");
        }

        public string URL
        {
	        get
	        {
		        return fURL;
	        }
	        set
	        {
		        if (fURL != value)
		        {
			        fURL = value;
			        Changed(); 
		        }
	        }
        }

        public string Alias
        {
	        get
	        {
		        return fAlias;
	        }
	        set
	        {
		        if (fAlias != value)
		        {
			        fAlias = value;
			        Changed(); 
		        }
	        }
        }

        public string ProxyServer
        {
	        get
	        {
		        return fProxyServer;
	        }
	        set
	        {
		        if (fProxyServer != value)
		        {
			        fProxyServer = value;
			        Changed(); 
		        }
	        }
        }

        public int ProxyPort
        {
	        get
	        {
		        return fProxyPort;
	        }
	        set
	        {
		        if (fProxyPort != value)
		        {
			        fProxyPort = value;
			        Changed(); 
		        }	
	        }
        }

        public string ProxyUsername
        {
	        get
	        {
		        return fProxyUsername;
	        }
	        set
	        {
		        if (fProxyUsername != value)
		        {
			        fProxyUsername = value;
			        Changed(); 
		        }
	        }
        }

        public string ProxyPassword
        {
	        get
	        {
		        return fProxyPassword;
	        }
	        set
	        {
		        if (fProxyPassword != value)
		        {
			        fProxyPassword = value;
			        Changed(); 
		        }
	        }
        }

    }

    public class LogFileDestination : BaseDestination
    {
	    private string fFilePath;
	    private string fFileName;
	    private int fMaxSize;
	    private int fMaxParts;
	    private bool fLogByDate;
	    private string fLogByDateFormat;
        private bool fCompressed;

        public LogFileDestination(CodeSiteDestination owner) : base(owner)
        {
	        fDestName = "File";
	        fLogByDateFormat = "yyyymmdd";
            fCompressed = false; 
        }

        public override string ToString()
        {
	        string res = "";
   	        if (Active)
	        {
		        // The expanded path always ends with a separator, so FilePath C:\Logs and FileName
		        // app.log give File[Path=C:\Logs\app.log].
		        res = fDestName + "[Path=" + ExpandFilePath(fFilePath) + fFileName;
		        if (fMaxSize > 0)
		        {
			        res = res + ";MaxSize=" + fMaxSize.ToString();   
			        // MaxParts is written only when MaxSize is positive, so it is ignored for
			        // files with no size limit.
			        if (fMaxParts > 0)
				        res = res + ";MaxParts=" + fMaxParts.ToString();   
		        }

		        if (fLogByDate)
		        {
			        res += ";LogByDate=true";  
			        // Written only when it differs from the default ignoring case, so yyyyMMdd and
			        // YYYYMMDD are both left out.
			        if (fLogByDateFormat.ToUpper() != "YYYYMMDD")
				        res = res + ";LogByDateFormat=" + fLogByDateFormat;  
		        }

                if (fCompressed)
                    res += ";Compressed=true"; 
          
                res = res + ']';
	        } 
            return res;
        }

        protected string IncludeTrailingPathDelimiter(string path)
        {
	        string result = path;
	        // C:\Logs becomes C:\Logs\, while C:\Logs\ is returned unchanged.
	        if (!result.EndsWith(Path.DirectorySeparatorChar.ToString()))
                result = result + Path.DirectorySeparatorChar; 
	        return result;
        }

        /// <summary>
        /// Handles a leading $(Name) token: the name runs from index 2 up to the first ')', and
        /// text after the character following ')' becomes a sub path. MyDocs maps to the documents
        /// folder, AppExeDir to the executable's folder and %VAR% to that environment variable. For
        /// $(MyDocs)\Logs, ')' is at index 8, the name is MyDocs and the sub path Logs, giving the
        /// documents folder followed by \Logs\.
        /// </summary>
        protected string ExpandFilePath(string filePath)
        {
	        string result = filePath;
	        // replace $(...) with the correct path
	        int iLoc = filePath.IndexOf("$(");
	        if (iLoc >= 0)
	        {
		        iLoc = filePath.IndexOf(")");
		        // A $( with no closing parenthesis throws InvalidDestinationException.
		        if (iLoc == -1)
			        InvalidDestination("FilePath");
 		        StringBuilder sb = new StringBuilder(result, 2, iLoc - 2, iLoc - 2);
		        string strFolderName = sb.ToString();
		        string strSubPath;
                if ((result.Length - iLoc - 2) > 0)
		        {
			        sb = new StringBuilder(result, iLoc + 2, result.Length - iLoc - 2, result.Length - iLoc - 2);
			        strSubPath = sb.ToString();
			    }
                else
			        strSubPath = "";
		        if (string.Compare(strFolderName, "MyDocs", true) == 0)
		        {
                    result = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);                    
		        }
                else if (string.Compare(strFolderName, "AppExeDir", true) == 0)
		        {
			        result = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
		        }
		        else if ((strFolderName[0] == '%') && (strFolderName[strFolderName.Length-1] == '%'))
		        {
			        // this is an env var
			        sb = new StringBuilder(strFolderName, 1, strFolderName.Length - 2, strFolderName.Length - 2);
			        string strEnvVar = sb.ToString();
			        result = System.Environment.GetEnvironmentVariable(strEnvVar);
		        }
		        if (strSubPath.Length > 0)
			        result = IncludeTrailingPathDelimiter(result) + strSubPath;	
	        }

	        // Every result ends in a separator, so the file name can be appended directly.
	        return IncludeTrailingPathDelimiter(result);
        }

        public override void Clear()
        {
	        base.Clear();
	        fFilePath = "";
	        fFileName = "";
	        fMaxSize = 0;
	        fMaxParts = 0;
	        fLogByDate = false;
	        fLogByDateFormat = "yyyymmdd";
            fCompressed = false;
        }

        public override Object Clone(CodeSiteDestination owner)
        {
	        LogFileDestination lf = new LogFileDestination(owner);
	        lf.Active = Active;
	        lf.FilePath = FilePath;
	        lf.FileName = FileName;
	        lf.MaxParts = MaxParts;
	        lf.MaxSize = MaxSize;
	        lf.LogByDate = LogByDate;
	        lf.LogByDateFormat = LogByDateFormat;
            lf.Compressed = Compressed; 
	        return lf;
        }

       public override void Validate()
       {
	        if (!Active)
                return;
	        // Only the file name is required; FilePath may be empty.
	        if (fFileName.Length == 0)
                InvalidDestination("FileName");
       }

       public string FilePath
       {
	        get
	        {
		        return fFilePath;
	        }
	        set
	        {
		        if (fFilePath != value)
		        {
			        fFilePath = value;
			        Changed(); 
		        }
	        }
       }

       public string FileName
       {
	        get
	        {
		        return fFileName;
	        }
	        set
	        {
		        if (fFileName != value)
		        {
			        fFileName = value;
			        Changed(); 
		        }
	        }
        }

        public int MaxParts
        {
	        get
	        {
		        return fMaxParts;
	        }
	        set
	        {
		        if (fMaxParts != value)
		        {
			        fMaxParts = value;
			        Changed(); 
		        }
	        }
        }

        public int MaxSize
        {
	        get
	        {
		        return fMaxSize;
	        }
	        set
	        {
		        if (fMaxSize != value)
		        {
			        fMaxSize = value;
			        Changed(); 
		        }
	        }
        }

        public bool LogByDate
        {
	        get
	        {
		        return fLogByDate;
	        }
	        set
	        {
		        if (fLogByDate != value)
		        {
			        fLogByDate = value;
			        Changed(); 
		        }
	        }
        }

        public string LogByDateFormat
        {
	        get
	        {
		        return fLogByDateFormat;
	        }
	        set
	        {
		        if (fLogByDateFormat != value)
		        {
			        fLogByDateFormat = value;
			        Changed(); 
		        }
	        }
        }

        public bool Compressed
        {
	        get
	        {
		        return fCompressed;
	        }
	        set
	        {
		        if (fCompressed != value)
		        {
			        fCompressed = value;
			        Changed(); 
		        }
	        }

        }

    }

    /// <summary>
    /// Shared by TCP and UDP: Host srv with the TCP defaults gives
    /// TCP[Host=srv;Port=3434;RemoteDestinationDetails=Viewer], and Compressed adds
    /// ;Compressed=true.
    /// </summary>
    public abstract class NetworkDestination : BaseDestination
    {
	    protected string fHost;
	    protected int fPort;
	    protected string fRemoteDestinationString;
	    protected bool fCompressed;
       
        public NetworkDestination(CodeSiteDestination owner) : base(owner)
        {
	        fDestName = "Network";
            fCompressed = false;
        }

        public override string ToString()
        {
	        string result = "";
   	        if (Active)
	        {
		        result = DestName + "[Host=" + Host + ";Port=" + Port.ToString();
		        if (fRemoteDestinationString.Length > 0)
			        result = result + ";RemoteDestinationDetails=" + fRemoteDestinationString;
                if (fCompressed)
                    result = result + ";Compressed=true";
                result += "]";
   	        }
	        return result;
        }

        public override void Clear()
        {
 	        base.Clear();
	        fHost = "localhost";
	        fPort = 0;
	        // The default remote routing is Viewer; setting an empty string drops the
	        // RemoteDestinationDetails part.
	        fRemoteDestinationString = "Viewer";
	        fCompressed = false;
        }

        public override void Validate()
        {
	        if (!Active)
                return;

	        // Only the host is checked; any port value passes.
	        if (fHost.Length == 0) 
                InvalidDestination("Host");
        }

        public string Host
        {
	        get
	        {
		        return fHost;
	        }
	        set
	        {
		        if (fHost != value)
		        {
			        fHost = value;
			        Changed(); 
		        }
	        }
        }

        public int Port
        {
	        get
	        {
		        return fPort;
	        }
	        set
	        {
		        if (fPort != value)
		        {
			        fPort = value;
			        Changed(); 
		        }
	        }
        }


        public string RemoteDestinationString
        {
	        get
	        {
		        return fRemoteDestinationString;
	        }
	        set
	        {
		        if (fRemoteDestinationString != value)
		        {
			        fRemoteDestinationString = value;
			        Changed(); 
		        }
	        }

        }

        public bool Compressed
        {
	        get
	        {
		        return fCompressed;
	        }
	        set
	        {
		        if (fCompressed != value)
		        {
			        fCompressed = value;
			        Changed(); 
		        }	
	        }
        }

    }

    public class TcpDestination : NetworkDestination
    {
        public TcpDestination(CodeSiteDestination owner) : base(owner)
        {
            fDestName = "TCP"; 
        }

        public override void Clear()
        {
            base.Clear();
	        // Runs after the base Clear and replaces its port 0 with 3434, both at construction
	        // and on each later Clear.
	        fPort = CodeSiteManager.DefaultTcpPort;
        }

        public override Object Clone(CodeSiteDestination owner)
        {
	        TcpDestination tcp = new TcpDestination(owner);
	        tcp.Active = Active;
	        tcp.Host = Host;
	        tcp.Port = Port;
	        tcp.RemoteDestinationString = RemoteDestinationString;
	        tcp.Compressed = Compressed;
	        return tcp;
        }
 
    }

    public class UdpDestination : NetworkDestination
    {
        public UdpDestination(CodeSiteDestination owner) : base(owner)
        {
            fDestName = "UDP"; 
        }

        public override void Clear()
        {
            base.Clear();
	        // Runs after the base Clear and replaces its port 0 with 3435, both at construction
	        // and on each later Clear.
	        fPort = CodeSiteManager.DefaultUdpPort;
        }

        public override Object Clone(CodeSiteDestination owner)
        {
	        UdpDestination udp = new UdpDestination(owner);
	        udp.Active = Active;
	        udp.Host = Host;
	        udp.Port = Port;
	        udp.RemoteDestinationString = RemoteDestinationString;
	        udp.Compressed = Compressed;
	        return udp;
        }

    }

    public class ViewerDestination : BaseDestination
    {
        public ViewerDestination(CodeSiteDestination owner) : base(owner)
        {
            fDestName = "Viewer";
        }

        public override string ToString()
        {
            // The viewer takes no parameters, so its clause is only the name.
            if (Active)
	            return fDestName;
            else
                return "";
        }

        public override Object Clone(CodeSiteDestination owner)
        {
	        ViewerDestination vd = new ViewerDestination(owner);
	        vd.Active = Active;
	        return vd;        
        }

    } // ViewerDestination 

    /// <summary>
    /// Turns a captured stack into one line per frame, in the stack's order, leaving out frames
    /// whose method is declared by CodeSite or CodeSiteLogger so the trace starts at the calling
    /// code.
    /// </summary>
    public class StackTraceBuilder
    {
        System.Text.StringBuilder fTrace;

        public StackTraceBuilder(System.Diagnostics.StackTrace stack)
        {
	        string fileLine;
            fTrace = new StringBuilder();

            for (int i = 0; i < stack.FrameCount; i++)
            {
                System.Diagnostics.StackFrame frame = stack.GetFrame(i);
                if ((frame.GetMethod().DeclaringType != typeof(CodeSite)) &&
                    (frame.GetMethod().DeclaringType != typeof(CodeSiteLogger)))
                {
                    // File and line are known only when debug symbols are available; with them a
                    // line reads like Ns.Worker.Run  ----  Worker.cs (42), and without them just
                    // Ns.Worker.Run.
                    if (frame.GetFileName() != null)
                        fileLine = string.Format("  ----  {0} ({1})", frame.GetFileName(), frame.GetFileLineNumber());
                    else
                        fileLine = "";

                    fTrace.AppendFormat("{0}.{1}{2}\n", frame.GetMethod().DeclaringType, frame.GetMethod().Name, fileLine);
                }
            }
        }

        public StringBuilder Trace
        {
            get { return fTrace; }
        }
    }

}
