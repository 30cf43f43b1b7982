/*
 * Holds a component's logging destinations: one viewer, log file, TCP, UDP, HTTP and alias
 * sub-destination, plus a free-text Additional list for extra entries. The AsString setter parses
 * comma-separated destination names with bracketed options. It activates the first entry of each
 * kind and moves later duplicates into Additional; the getter rebuilds the text in a fixed order.
 * A BeginUpdate/EndUpdate counter batches edits, so Changed recomputes the cached DestinationCode
 * hash of that text only when the count is back at zero. The rest forwards component and
 * persistence hooks to helper classes, and nested metaclasses create instances of this class and
 * of TViewerDestination.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace Ralrevex.CodeSiteLogging.Vcl
{
  public partial class TCodeSiteDestination : Component, IDisposable, IComponentHooks, IPersistent
  {
    /// <summary>
    /// Maps a destination name to its kind, ignoring case, so "viewer" and "VIEWER" both give
    /// dtViewer. Any other text, including empty, gives dtNone, which SetAsString turns into an
    /// exception. Callers pass names that ExtractNextDestination has already trimmed.
    /// </summary>
    protected internal TCodeSiteDestinationType DestinationType([In] string Dest)
    {
      TCodeSiteDestinationType result = TCodeSiteDestinationType.dtNone;
      if (SysUtils.AnsiSameText(Dest, "Viewer"))
      {
        result = TCodeSiteDestinationType.dtViewer;
      }
      else if (SysUtils.AnsiSameText(Dest, "File"))
      {
        result = TCodeSiteDestinationType.dtLogFile;
      }
      else if (SysUtils.AnsiSameText(Dest, "Tcp"))
      {
        result = TCodeSiteDestinationType.dtTcp;
      }
      else if (SysUtils.AnsiSameText(Dest, "Udp"))
      {
        result = TCodeSiteDestinationType.dtUdp;
      }
      else if (SysUtils.AnsiSameText(Dest, "Http"))
      {
        result = TCodeSiteDestinationType.dtHttp;
      }
      else if (SysUtils.AnsiSameText(Dest, "Alias"))
      {
        result = TCodeSiteDestinationType.dtAlias;
      }
      return result;
    }

    /// <summary>
    /// Joins T onto S with a comma separator, and skips T when it is empty so no stray commas
    /// appear. For example, S "Viewer" and T "File[x]" give "Viewer,File[x]"; an empty S simply
    /// becomes T.
    /// </summary>
    protected internal void AppendString(ref string S, [In] string T)
    {
      if (Borland.Delphi.Units.System.CompareStrings(T, "") != 0)
      {
        if (Borland.Delphi.Units.System.CompareStrings(S, "") != 0)
        {
          S = S + "," + T;
        }
        else
        {
          S = T;
        }
      }
    }

    /// <summary>
    /// Builds the textual form in a fixed order: viewer, log file, TCP, UDP, HTTP, alias, then the
    /// Additional text last. Parts whose AsString is empty add nothing, and that holds for
    /// Additional too. Changed hashes this result, so changing the order changes DestinationCode.
    /// </summary>
    protected internal string GetAsString()
    {
      string S = "";
      AppendString(ref S, FViewer.AsString());
      AppendString(ref S, FLogFile.AsString());
      AppendString(ref S, FTcp.AsString());
      AppendString(ref S, FUdp.AsString());
      AppendString(ref S, FHttp.AsString());
      AppendString(ref S, FAlias.AsString());
      AppendString(ref S, FAdditional);
      return S;
    }

    /// <summary>
    /// Replaces the whole configuration with the parsed text. Clear runs before BeginUpdate, so its
    /// reset and all later assignments are hashed once, when EndUpdate runs.
    /// </summary>
    protected internal void SetAsString([In] string Value)
    {
      int NumberOfLogFiles;
      int NumberOfTCPDestinations;
      int NumberOfUDPDestinations;
      int NumberOfHTTPDestinations;
      string DestDetails = Value;
      Clear();
      NumberOfLogFiles = 0;
      NumberOfTCPDestinations = 0;
      NumberOfUDPDestinations = 0;
      NumberOfHTTPDestinations = 0;
      string Options = default(string);
      int NumberOfAliasDestinations = 0;
      string DestName;
      BeginUpdate();
      try
      {
        // A null or empty remaining text ends the loop, so a null Value just leaves everything
        // cleared. Each pass consumes one entry and its trailing comma.
        while (DestDetails?.Length > 0)
        {
          // Options receives the bracket contents of this entry without the outer brackets, or an
          // empty string when there are none.
          DestName = ExtractNextDestination(ref DestDetails, ref Options);
          TCodeSiteDestinationType DestType = DestinationType(DestName);
          if (DestType == TCodeSiteDestinationType.dtViewer)
          {
            // The viewer takes no options and has no counter, so repeated Viewer entries only set
            // Active again and never reach Additional.
            FViewer.Active = true;
          }
          else if (DestType == TCodeSiteDestinationType.dtLogFile)
          {
            // Only the first log file entry configures FLogFile; later ones are kept as text. For
            // example, "File[a],File[b]" sets FLogFile options to "a" and leaves Additional as
            // "File[b]".
            NumberOfLogFiles++;
            if (NumberOfLogFiles == 1)
            {
              FLogFile.Active = true;
              FLogFile.SetOptions(Options);
            }
            else
            {
              // Rebuilds the entry as Name[Options] and appends it straight to the field, which
              // skips SetAdditional and its Changed call. An entry with no options comes out as
              // "File[]".
              AppendString(ref FAdditional, DestName + "[" + Options + "]");
            }
          }
          else if (DestType == TCodeSiteDestinationType.dtTcp)
          {
            // TCP follows the log file rule: the first entry configures FTcp, and later ones go to
            // Additional.
            NumberOfTCPDestinations++;
            if (NumberOfTCPDestinations == 1)
            {
              FTcp.Active = true;
              FTcp.SetOptions(Options);
            }
            else
            {
              AppendString(ref FAdditional, DestName + "[" + Options + "]");
            }
          }
          else if (DestType == TCodeSiteDestinationType.dtUdp)
          {
            // UDP follows the same first-wins rule as TCP.
            NumberOfUDPDestinations++;
            if (NumberOfUDPDestinations == 1)
            {
              FUdp.Active = true;
              FUdp.SetOptions(Options);
            }
            else
            {
              AppendString(ref FAdditional, DestName + "[" + Options + "]");
            }
          }
          else if (DestType == TCodeSiteDestinationType.dtHttp)
          {
            // HTTP follows the same first-wins rule as TCP.
            NumberOfHTTPDestinations++;
            if (NumberOfHTTPDestinations == 1)
            {
              FHttp.Active = true;
              FHttp.SetOptions(Options);
            }
            else
            {
              AppendString(ref FAdditional, DestName + "[" + Options + "]");
            }
          }
          else if (DestType == TCodeSiteDestinationType.dtAlias)
          {
            // Alias follows the same first-wins rule. The counter is set to zero at its
            // declaration rather than with the other counters, with the same effect.
            NumberOfAliasDestinations++;
            if (NumberOfAliasDestinations == 1)
            {
              FAlias.Active = true;
              FAlias.SetOptions(Options);
            }
            else
            {
              AppendString(ref FAdditional, DestName + "[" + Options + "]");
            }
          }
          else if (DestType == TCodeSiteDestinationType.dtNone)
          {
            // An unknown name stops the parse. Entries already applied in earlier passes stay in
            // place, because Clear ran first and nothing restores them.
            throw ECodeSiteInvalidDestination.CreateFmt(ECodeSiteInvalidDestination.InvalidDestinationMetaclass.InvalidDestinationClass, Borland.Delphi.Units.System.LoadResourceString(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging), Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.sInvalidDestinationType), new object[] { DestName });
          }
        }
      }
      finally
      {
        // Runs on both success and exception, so the update count returns to its earlier value and
        // DestinationCode is recomputed.
        EndUpdate();
      }
    }

    /// <summary>
    /// Splits the first comma-separated entry off DestDetails. It returns the trimmed name, puts
    /// the bracket contents into Options and leaves the rest of the text in DestDetails. Commas
    /// inside brackets do not split, so option lists can contain commas.
    /// </summary>
    protected internal string ExtractNextDestination(ref string DestDetails, ref string Options)
    {
      int i;
      int BracketCount;
      string result = "";
      Options = "";
      i = 1;
      BracketCount = 0;
      // Index i is 1-based, as Copy below expects. The scan stops at the end of the text or at a
      // comma outside all brackets.
      while (i <= (DestDetails?.Length ?? 0) && (DestDetails[i - 1] != ',' || BracketCount > 0))
      {
        // The depth is adjusted before the character is routed. An opening '[' therefore lands in
        // Options, and the final closing ']' lands in the name. Nested brackets stay inside
        // Options because the depth is still above zero at the inner ']'.
        if (DestDetails[i - 1] == ']')
        {
          BracketCount--;
        }
        else if (DestDetails[i - 1] == '[')
        {
          BracketCount++;
        }
        if (BracketCount > 0)
        {
          Options = Options + Borland.Delphi.Units.System.CharToString(DestDetails[i - 1]);
        }
        else
        {
          result += Borland.Delphi.Units.System.CharToString(DestDetails[i - 1]);
        }
        i++;
      }
      // Copy starts after the separator comma. When the scan hit the end of the text, the start is
      // past the end and the rest is empty. Trace for "File[path=x],Viewer": the scan stops at the
      // comma at i=13, and the rest becomes "Viewer".
      DestDetails = Borland.Delphi.Units.System.Copy(DestDetails, (i + 1), int.MaxValue);
      // Drops the leading '[' collected above. In the trace, Options goes from "[path=x" to
      // "path=x".
      Options = Borland.Delphi.Units.System.Copy(Options, 2, int.MaxValue);
      if (result.Length > 0)
      {
        // Removes the closing ']' that was routed into the name. In the trace, "File]" becomes
        // "File".
        if (result[result.Length - 1] == ']')
        {
          result = Borland.Delphi.Units.System.Copy(result, 1, result.Length - 1);
        }
      }
      result = SysUtils.Trim(result);
      return result;
    }

    /// <summary>
    /// Hashes the text into an int by multiply-and-add over character codes. Empty or null text
    /// gives 0.
    /// </summary>
    protected internal int GetDestinationCode([In] string S)
    {
      int Code;
      int I;
      int Len;
      int Step;
      int N;
      Code = 0;
      I = 1;
      Len = S?.Length ?? 0;
      // Texts shorter than 16 characters hash every character with multiplier 37. Longer texts
      // sample every Step-th character with multiplier 39.
      if (Len < 16)
      {
        N = Len - 1;
        if (N >= 0)
        {
          for (;;)
          {
            // N counts down the characters still to hash, and the post-decrement test makes the
            // loop run Len times. For "ab": 0*37+97=97, then 97*37+98=3687.
            Code = Code * 37 + S[I - 1];
            I++;
            if (N-- == 0) break;
          }
        }
      }
      else
      {
        // Step is at least 2 here. For a length of 16, Step is 2 and the characters at positions
        // 1, 3, ... 15 are hashed, eight in all. The last character is only reached when Len-1 is
        // a multiple of Step.
        Step = Len / 8;
        N = Len - 1;
        if (N >= 0)
        {
          for (;;)
          {
            Code = Code * 39 + S[I - 1];
            N -= Step;
            I += Step;
            if (N < 0) break;
          }
        }
      }
      return Code;
    }

    /// <summary>
    /// Ignores assignments of the same text, so DestinationCode is recomputed only on a real
    /// change, and only outside an update batch.
    /// </summary>
    protected internal void SetAdditional([In] string Value)
    {
      if (Borland.Delphi.Units.System.CompareStrings(FAdditional, Value) != 0)
      {
        FAdditional = Value;
        Changed();
      }
    }

    /// <summary>
    /// Copies Value's settings into the owned FViewer through Assign rather than replacing the
    /// reference. The field keeps the instance this component created and later frees. The other
    /// sub-destination setters below follow the same pattern.
    /// </summary>
    protected internal void SetViewer(TViewerDestination Value)
    {
      FViewer.Assign(Value);
    }

    protected internal void SetLogFile(TLogFileDestination Value)
    {
      FLogFile.Assign(Value);
    }

    protected internal void SetTcp(TTcpDestination Value)
    {
      FTcp.Assign(Value);
    }

    protected internal void SetUdp(TUdpDestination Value)
    {
      FUdp.Assign(Value);
    }

    protected internal void SetHttp(THttpDestination Value)
    {
      FHttp.Assign(Value);
    }

    protected internal void SetAlias(TAliasDestination Value)
    {
      FAlias.Assign(Value);
    }

    /// <summary>
    /// Each sub-destination receives this component as its owner. FDestinationCode keeps its
    /// default until the first Changed call.
    /// </summary>
    public TCodeSiteDestination(Component AOwner)
    {
      TComponentHelper.Create(this, AOwner);
      FAdditional = "";
      FViewer = new TViewerDestination(this);
      FLogFile = new TLogFileDestination(this);
      FTcp = new TTcpDestination(this);
      FUdp = new TUdpDestination(this);
      FHttp = new THttpDestination(this);
      FAlias = new TAliasDestination(this);
    }

    /// <summary>
    /// The Disposed_ flag makes repeated calls free the sub-destinations only once.
    /// </summary>
    public virtual void Dispose()
    {
      if (!Disposed_)
      {
        FViewer.Free();
        FLogFile.Free();
        FTcp.Free();
        FUdp.Free();
        FHttp.Free();
        FAlias.Free();
        base.Dispose();
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Copies another destination set property by property inside an update batch. The hash is then
    /// computed once at EndUpdate instead of after each property. Sources of other types go to the
    /// generic persistent Assign.
    /// </summary>
    public virtual void Assign(MarshalByRefObject Source)
    {
      if (Source is TCodeSiteDestination)
      {
        BeginUpdate();
        try
        {
          Additional = (Source as TCodeSiteDestination).Additional;
          Viewer = (Source as TCodeSiteDestination).Viewer;
          LogFile = (Source as TCodeSiteDestination).LogFile;
          TCP = (Source as TCodeSiteDestination).TCP;
          UDP = (Source as TCodeSiteDestination).UDP;
          HTTP = (Source as TCodeSiteDestination).HTTP;
          Alias = (Source as TCodeSiteDestination).Alias;
        }
        finally
        {
          EndUpdate();
        }
      }
      else
      {
        TPersistentHelper.Assign(this, Source);
      }
    }

    /// <summary>
    /// Resets every part but does not call Changed, so callers such as SetAsString must trigger a
    /// recompute themselves.
    /// </summary>
    public void Clear()
    {
      FViewer.Clear();
      FLogFile.Clear();
      FTcp.Clear();
      FUdp.Clear();
      FHttp.Clear();
      FAlias.Clear();
      FAdditional = "";
    }

    /// <summary>
    /// Calls must be paired with EndUpdate, because Changed only acts when the counter is zero.
    /// </summary>
    public void BeginUpdate()
    {
      FUpdateCount++;
    }

    public void EndUpdate()
    {
      FUpdateCount--;
      Changed();
    }

    /// <summary>
    /// Inside a batch this does nothing; the last EndUpdate makes the call that counts.
    /// </summary>
    public void Changed()
    {
      if (FUpdateCount == 0)
      {
        FDestinationCode = GetDestinationCode(AsString);
      }
    }

    /// <summary>
    /// Forwards validation to the six sub-destinations; the Additional text is not checked here.
    /// </summary>
    public void Validate()
    {
      FViewer.Validate();
      FLogFile.Validate();
      FTcp.Validate();
      FUdp.Validate();
      FHttp.Validate();
      FAlias.Validate();
    }

    [Browsable(false)]
    public string AsString
    {
      get { return GetAsString(); }

      [param: In]
      set { SetAsString(value); }
    }

    /// <summary>
    /// Returns the cached hash set by Changed, not a value computed on each read.
    /// </summary>
    [Browsable(false)]
    public int DestinationCode
    {
      get { return FDestinationCode; }

    }

    public TCodeSiteAboutInfo About
    {
      get { return FAboutInfo; }
      set { FAboutInfo = value; }
    }

    /// <summary>
    /// Returns false, so About is reported as not to be stored.
    /// </summary>
    public bool stored_About()
    {
      return false;
    }

    [Browsable(true)]
    public string Additional
    {
      get { return FAdditional; }

      [param: In]
      set { SetAdditional(value); }
    }

    /// <summary>
    /// The setters of this and the following sub-destination properties copy settings rather than
    /// swap objects; see SetViewer.
    /// </summary>
    [Browsable(true)]
    public TViewerDestination Viewer
    {
      get { return FViewer; }

      set { SetViewer(value); }
    }

    [Browsable(true)]
    public TLogFileDestination LogFile
    {
      get { return FLogFile; }

      set { SetLogFile(value); }
    }

    [Browsable(true)]
    public TTcpDestination TCP
    {
      get { return FTcp; }

      set { SetTcp(value); }
    }

    [Browsable(true)]
    public TUdpDestination UDP
    {
      get { return FUdp; }

      set { SetUdp(value); }
    }

    [Browsable(true)]
    public THttpDestination HTTP
    {
      get { return FHttp; }

      set { SetHttp(value); }
    }

    [Browsable(true)]
    public TAliasDestination Alias
    {
      get { return FAlias; }

      set { SetAlias(value); }
    }

    [return: TComponentName]
    protected internal string GetName()
    {
      return TComponentHelper.GetName(this);
    }

    public string Name
    {
      [return: TComponentName]
      get { return GetName(); }

      [param: In]
      [param: TComponentName]
      set { SetName(value); }
    }

    protected internal virtual void SetName([In] [TComponentName] string NewName)
    {
      TComponentHelper.SetName(this, NewName);
    }

    /// <summary>
    /// Routes the interface hook to the virtual SetName, so overrides in subclasses also run when
    /// the hook is called. The other explicit IComponentHooks and IPersistent members below forward
    /// in the same way.
    /// </summary>
    void IComponentHooks.SetName(string NewName)
    {
      SetName(NewName);
    }

    public bool stored_Name()
    {
      return TComponentHelper.stored_Name(this);
    }

    [return: Variant]
    protected internal object GetTag()
    {
      return TComponentHelper.GetTag(this);
    }

    [Variant]
    [Browsable(true)]
    public object Tag
    {
      [return: Variant]
      get { return GetTag(); }

      [param: Variant]
      set { SetTag(value); }
    }

    protected internal void SetTag([Variant] object Value)
    {
      TComponentHelper.SetTag(this, Value);
    }

    protected internal void ChangeName([In] [TComponentName] string NewName)
    {
      TComponentHelper.ChangeName(this, NewName);
    }

    protected internal virtual void DefineProperties(TFiler Filer)
    {
      TComponentHelper.DefineProperties(this, Filer);
    }

    void IPersistent.DefineProperties(TFiler Filer)
    {
      DefineProperties(Filer);
    }

    protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
    {
      TComponentHelper.GetChildren(this, Proc, Root);
    }

    void IComponentHooks.GetChildren(TGetChildProc Proc, Component Root)
    {
      GetChildren(Proc, Root);
    }

    protected internal virtual Component GetChildOwner()
    {
      return TComponentHelper.GetChildOwner(this);
    }

    Component IComponentHooks.GetChildOwner()
    {
      return GetChildOwner();
    }

    protected internal virtual Component GetChildParent()
    {
      return TComponentHelper.GetChildParent(this);
    }

    Component IComponentHooks.GetChildParent()
    {
      return GetChildParent();
    }

    protected internal virtual MarshalByRefObject GetOwner()
    {
      return TComponentHelper.GetOwner(this);
    }

    MarshalByRefObject IPersistent.GetOwner()
    {
      return GetOwner();
    }

    protected internal TComponentSite GetSiteObject()
    {
      return TComponentHelper.GetSiteObject(this);
    }

    protected internal void HandleDisposed(object Sender, EventArgs Args)
    {
      TComponentHelper.HandleDisposed(this, Sender, Args);
    }

    /// <summary>
    /// Forwards the post-load notification to the shared component helper, as the neighbouring
    /// hooks do.
    /// </summary>
    protected internal virtual void Loaded()
    {
      TComponentHelper.Loaded(this);
    }

    void IComponentHooks.Loaded()
    {
      Loaded();
    }

    protected internal virtual void Notification(Component AComponent, TOperation Operation)
    {
      TComponentHelper.Notification(this, AComponent, Operation);
    }

    void IComponentHooks.Notification(Component AComponent, TOperation Operation)
    {
      Notification(AComponent, Operation);
    }

    protected internal virtual void PaletteCreated()
    {
      TComponentHelper.PaletteCreated(this);
    }

    void IComponentHooks.PaletteCreated()
    {
      PaletteCreated();
    }

    protected internal virtual void ReadState(TReader Reader)
    {
      TComponentHelper.ReadState(this, Reader);
    }

    void IComponentHooks.ReadState(TReader Reader)
    {
      ReadState(Reader);
    }

    protected internal void SetAncestor(bool Value)
    {
      TComponentHelper.SetAncestor(this, Value);
    }

    protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
    {
      TComponentHelper.SetDesigning(this, Value, SetChildren);
    }

    protected internal void SetInline(bool Value)
    {
      TComponentHelper.SetInline(this, Value);
    }

    protected internal void SetDesignInstance(bool Value)
    {
      TComponentHelper.SetDesignInstance(this, Value);
    }

    protected internal virtual void SetChildOrder(Component Child, int Order)
    {
      TComponentHelper.SetChildOrder(this, Child, Order);
    }

    void IComponentHooks.SetChildOrder(Component Child, int Order)
    {
      SetChildOrder(Child, Order);
    }

    protected internal virtual void Updating()
    {
      TComponentHelper.Updating(this);
    }

    void IComponentHooks.Updating()
    {
      Updating();
    }

    protected internal virtual void Updated()
    {
      TComponentHelper.Updated(this);
    }

    void IComponentHooks.Updated()
    {
      Updated();
    }

    protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
    {
      TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
    }

    void IComponentHooks.ValidateRename(Component AComponent, string CurName, string NewName)
    {
      ValidateRename(AComponent, CurName, NewName);
    }

    protected internal virtual void ValidateContainer(Component AComponent)
    {
      TComponentHelper.ValidateContainer(this, AComponent);
    }

    void IComponentHooks.ValidateContainer(Component AComponent)
    {
      ValidateContainer(AComponent);
    }

    protected internal virtual void ValidateInsert(Component AComponent)
    {
      TComponentHelper.ValidateInsert(this, AComponent);
    }

    void IComponentHooks.ValidateInsert(Component AComponent)
    {
      ValidateInsert(AComponent);
    }

    protected internal virtual void WriteState(TWriter Writer)
    {
      TComponentHelper.WriteState(this, Writer);
    }

    void IComponentHooks.WriteState(TWriter Writer)
    {
      WriteState(Writer);
    }

    public void DestroyComponents()
    {
      TComponentHelper.DestroyComponents(this);
    }

    public void Destroying()
    {
      TComponentHelper.Destroying(this);
    }

    public virtual bool ExecuteAction(TBasicAction Action)
    {
      return TComponentHelper.ExecuteAction(this, Action);
    }

    public Component FindComponent([In] string AName)
    {
      return TComponentHelper.FindComponent(this, AName);
    }

    public void FreeNotification(Component AComponent)
    {
      TComponentHelper.FreeNotification(this, AComponent);
    }

    public void RemoveFreeNotification(Component AComponent)
    {
      TComponentHelper.RemoveFreeNotification(this, AComponent);
    }

    public TComponentEnumerator GetEnumerator()
    {
      return TComponentHelper.GetEnumerator(this);
    }

    public virtual Component GetParentComponent()
    {
      return TComponentHelper.GetParentComponent(this);
    }

    public virtual string GetNamePath()
    {
      return TComponentHelper.GetNamePath(this);
    }

    public virtual bool HasParent()
    {
      return TComponentHelper.HasParent(this);
    }

    public void InsertComponent(Component AComponent)
    {
      TComponentHelper.InsertComponent(this, AComponent);
    }

    public void RemoveComponent(Component AComponent)
    {
      TComponentHelper.RemoveComponent(this, AComponent);
    }

    public virtual void SetParentComponent(Component Value)
    {
      TComponentHelper.SetParentComponent(this, Value);
    }

    public void SetSubComponent(bool IsSubComponent)
    {
      TComponentHelper.SetSubComponent(this, IsSubComponent);
    }

    public virtual bool UpdateAction(TBasicAction Action)
    {
      return TComponentHelper.UpdateAction(this, Action);
    }

    public bool IsImplementorOf([In] [IInterface] object I)
    {
      return TComponentHelper.IsImplementorOf(this, I);
    }

    public bool ReferenceInterface([In] [IInterface] object I, TOperation Operation)
    {
      return TComponentHelper.ReferenceInterface(this, I, Operation);
    }

    public static void ChangeComponentName(Component Instance, [In] string NewName)
    {
      TComponentHelper.ChangeComponentName(Instance, NewName);
    }

    public static void SetComponentParent(Component Instance, Component Parent)
    {
      TComponentHelper.SetComponentParent(Instance, Parent);
    }

    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
      TPersistentHelper.AssignTo(this, Dest);
    }

    void IPersistent.AssignTo(MarshalByRefObject Dest)
    {
      AssignTo(Dest);
    }

    public virtual IDesignerNotify GetRootDesigner()
    {
      return TPersistentHelper.GetRootDesigner(this);
    }

    /// <summary>
    /// Frees through the object helper rather than calling Dispose directly.
    /// </summary>
    public void Free()
    {
      TObjectHelper.Free(this);
    }

    [return: TAliasTypeAttribute(typeof(ObjectClass))]
    public ObjectClass ClassType()
    {
      return TObjectHelper.ClassType(this);
    }

    /// <summary>
    /// These class-level queries take the metaclass as Self and forward to the object helper.
    /// </summary>
    [TMethodAttribute(4)]
    public static string ClassName(TCodeSiteDestination.DestinationMetaclass Self)
    {
      return TObjectHelper.ClassName(Self);
    }

    [TMethodAttribute(4)]
    public static bool ClassNameIs(TCodeSiteDestination.DestinationMetaclass Self, [In] string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethodAttribute(4)]
    [return: TAliasTypeAttribute(typeof(ObjectClass))]
    public static ObjectClass ClassParent(TCodeSiteDestination.DestinationMetaclass Self)
    {
      return TObjectHelper.ClassParent(Self);
    }

    [TMethodAttribute(4)]
    public static Type ClassInfo(TCodeSiteDestination.DestinationMetaclass Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }

    [TMethodAttribute(4)]
    public static bool InheritsFrom(TCodeSiteDestination.DestinationMetaclass Self, ObjectClass AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethodAttribute(4)]
    public static MemberInfo MethodAddress(TCodeSiteDestination.DestinationMetaclass Self, [In] string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethodAttribute(4)]
    public static string MethodName(TCodeSiteDestination.DestinationMetaclass Self, MemberInfo ACode)
    {
      return TObjectHelper.MethodName(Self, ACode);
    }

    public object FieldAddress([In] string AName)
    {
      return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }

    [CLSCompliant(false)]
    [ComVisible(false)]
    public partial class DestinationMetaclass : ObjectClass
    {
      /// <summary>
      /// Binds the metaclass to this type's handle so the class queries above resolve to
      /// TCodeSiteDestination.
      /// </summary>
      public DestinationMetaclass()
      {
        FInstanceTypeHandle = typeof(TCodeSiteDestination).TypeHandle;
      }

      /// <summary>
      /// Creates a destination set owned by AOwner through the public constructor.
      /// </summary>
      public virtual object CreateInstance(Component AOwner)
      {
        return new TCodeSiteDestination(AOwner);
      }

      protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
      {
        TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
      }

      /// <summary>
      /// Publishes a single shared metaclass instance as DestinationClass when the type is first
      /// used.
      /// </summary>
      static DestinationMetaclass()
      {
        DestinationClass = new TCodeSiteDestination.DestinationMetaclass();
      }
    }
  }

  public partial class TViewerDestination : TBaseDestination
  {
    public TViewerDestination(TCodeSiteDestination AOwner) : base(AOwner)
    {
      // Uses "Viewer", the same word that DestinationType maps to dtViewer.
      FDestName = "Viewer";
    }

    [CLSCompliant(false)]
    [ComVisible(false)]
    public partial class ViewerDestinationMetaclass : TBaseDestination.BaseDestinationFactory
    {
      public ViewerDestinationMetaclass()
      {
        FInstanceTypeHandle = typeof(TViewerDestination).TypeHandle;
        // Links the viewer metaclass to the base destination metaclass as its class parent.
        FClassParent = TBaseDestination.BaseDestinationFactory.BaseDestinationClass;
      }

      public virtual object CreateInstance(TCodeSiteDestination AOwner)
      {
        return new TViewerDestination(AOwner);
      }

      static ViewerDestinationMetaclass()
      {
        // Publishes a single shared viewer metaclass as ViewerDestinationClass on first use.
        ViewerDestinationClass = new TViewerDestination.ViewerDestinationMetaclass();
      }
    }
  }
}
