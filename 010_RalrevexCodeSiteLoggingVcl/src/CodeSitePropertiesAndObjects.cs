/*
 * A component holding the logging settings: destination, enabled flag, category, category colors
 * and date-time format. While the component is being designed each property reads and writes its
 * own field; at run time the same property reads and writes the global CodeSite logger instead, so
 * the fields matter only in the designer and the stream. Old streamed properties are read through
 * DefineProperties, the send-message event reaches the global logger through SendMsgHandler, and
 * the long tail of members hands component, persistence and object calls to the helper classes.
 * Three subclasses add only their metaclasses and constructors.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using Borland.Vcl;
using Borland.Delphi;
using Ralrevex.CodeSiteLogging.Vcl.Units;

namespace Ralrevex.CodeSiteLogging.Vcl
{
	/// <summary>Class type for Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties</summary>
	[Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
	public partial class TCodeSiteProperties : Component, System.IDisposable, Borland.Vcl.IComponentHooks, Borland.Vcl.IPersistent
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class PropertiesMetaclass : Borland.Delphi.ObjectClass
		{
			/// <summary>
			/// The handle records TCodeSiteProperties as the type this metaclass describes.
			/// </summary>
			public PropertiesMetaclass()
			{
				FInstanceTypeHandle = typeof(TCodeSiteProperties).TypeHandle;
			}

			/// <summary>
			/// Stores the one metaclass instance in PropertiesClass and runs the component's static
			/// constructor, which in turn runs the Units.CodeSiteLogging one, so that unit is ready
			/// before anything is created through the metaclass.
			/// </summary>
			static PropertiesMetaclass()
			{
				PropertiesClass = new TCodeSiteProperties.PropertiesMetaclass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCodeSiteProperties).TypeHandle);
			}

			/// <summary>
			/// Virtual so the subclass metaclasses below return their own class from the same call.
			/// </summary>
			public virtual object CreateInstance(Component AOwner)
			{
				return new TCodeSiteProperties(AOwner);
			}

			protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
			{
				Borland.Vcl.TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
		}

		/// <summary>
		/// Installed on the global logger in place of the user's delegate, so it reads FOnSendMsg
		/// anew for each message and does nothing once that is null.
		/// </summary>
		internal void SendMsgHandler(object Sender, TCodeSiteMsgData MsgData, ref bool Handled)
		{
			if (FOnSendMsg != null)
			{
				FOnSendMsg(Sender, MsgData, ref Handled);
			}
		}

		/// <summary>
		/// Reads a destination stored as one string: a new TCodeSiteDestination owned by this
		/// component's owner, named by GetNewComponentName from the base "CSDestination", and
		/// filled by assigning its AsString.
		/// </summary>
		internal void ReadDestinationDetails(Borland.Vcl.TReader Reader)
		{
			Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination NewDest = new Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination(TComponentHelper.get_Owner(this));
			NewDest.Name = Units.CodeSiteLogging.GetNewComponentName(TComponentHelper.get_Owner(this), "CSDestination", false);
			NewDest.AsString = Reader.ReadString();
			// Assigned through the property, so in the designer it lands in FDestination with a
			// free notification, and at run time on the global logger.
			Destination = NewDest;
		}

		/// <summary>
		/// The value is read and dropped so a stream that still holds such a property loads, and
		/// reading continues after it.
		/// </summary>
		internal void ReadOldStringProperty(Borland.Vcl.TReader Reader)
		{
			Reader.ReadString();
		}

		internal void ReadOldIntegerProperty(Borland.Vcl.TReader Reader)
		{
			Reader.ReadInteger();
		}

		/// <summary>
		/// In the designer the component's own field is returned; at run time the global logger's
		/// destination, so a run-time read never sees FDestination.
		/// </summary>
		internal Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination GetDestination()
		{
			Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination Result = default(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination);
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				Result = FDestination;
			}
			else
			{
				Result = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.Destination;
			}
			return Result;
		}

		internal void SetDestination([In] Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination Value)
		{
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				// Assigning the destination already held does nothing.
				if (!object.Equals(FDestination, Value))
				{
					FDestination = Value;
					if (Value != null)
					{
						// Asks the destination to tell this component when it is freed; that call
						// reaches Notification, which clears the reference.
						Value.FreeNotification(this);
					}
				}
			}
			else
			{
				// At run time the value goes straight to the global logger and FDestination stays
				// as it was.
				Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.Destination = Value;
			}
		}

		internal bool GetEnabled()
		{
			bool Result = false;
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				Result = FEnabled;
			}
			else
			{
				Result = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.Enabled;
			}
			return Result;
		}

		/// <summary>
		/// Like every setter here it writes the field only while designing; at run time it changes
		/// CodeSite.Enabled on the global logger, not this component's field.
		/// </summary>
		internal void SetEnabled(bool Value)
		{
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				FEnabled = Value;
			}
			else
			{
				Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.Enabled = Value;
			}
		}

		internal string GetCategory()
		{
			string result = default(string);
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				result = FCategory;
			}
			else
			{
				result = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.Category;
			}
			return result;
		}

		/// <summary>
		/// Example: setting Category to "DB" at run time sets CodeSite.Category; reading Category
		/// then returns "DB" from the global logger while FCategory keeps its value, "" after
		/// construction.
		/// </summary>
		internal void SetCategory([In] string Value)
		{
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				FCategory = Value;
			}
			else
			{
				Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.Category = Value;
			}
		}

		internal Borland.Vcl.TColor GetCategoryColor()
		{
			Borland.Vcl.TColor result = default(Borland.Vcl.TColor);
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				result = FCategoryColor;
			}
			else
			{
				result = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.CategoryColor;
			}
			return result;
		}

		internal void SetCategoryColor(Borland.Vcl.TColor Value)
		{
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				FCategoryColor = Value;
			}
			else
			{
				Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.CategoryColor = Value;
			}
		}

		internal Borland.Vcl.TColor GetCategoryFontColor()
		{
			Borland.Vcl.TColor result = default(Borland.Vcl.TColor);
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				result = FCategoryFontColor;
			}
			else
			{
				result = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.CategoryFontColor;
			}
			return result;
		}

		internal void SetCategoryFontColor(Borland.Vcl.TColor Value)
		{
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				FCategoryFontColor = Value;
			}
			else
			{
				Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.CategoryFontColor = Value;
			}
		}

		internal string GetDateTimeFormat()
		{
			string result = default(string);
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				result = FDateTimeFormat;
			}
			else
			{
				result = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.DateTimeFormat;
			}
			return result;
		}

		internal void SetDateTimeFormat([In] string Value)
		{
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				FDateTimeFormat = Value;
			}
			else
			{
				Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.DateTimeFormat = Value;
			}
		}

		/// <summary>
		/// Each old property is registered with a reader, no writer and HasData false, so it is
		/// read when found in a stream but never written back. DestinationDetails becomes a
		/// Destination; HexNumPrefix, QuoteChar and HexViewWidth are read and dropped.
		/// </summary>
		protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			TComponentHelper.DefineProperties(this, Filer);
			Filer.DefineProperty("DestinationDetails", new TReaderProc(this.ReadDestinationDetails), null, false);
			Filer.DefineProperty("HexNumPrefix", new TReaderProc(this.ReadOldStringProperty), null, false);
			Filer.DefineProperty("HexViewWidth", new TReaderProc(this.ReadOldIntegerProperty), null, false);
			Filer.DefineProperty("QuoteChar", new TReaderProc(this.ReadOldStringProperty), null, false);
		}

		/// <summary>
		/// IPersistent calls land on the virtual method, so an override in a subclass is still
		/// used; the same pattern repeats for each IComponentHooks and IPersistent member below.
		/// </summary>
		void Borland.Vcl.IPersistent.DefineProperties(Borland.Vcl.TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		protected internal virtual void Notification(Component AComponent, Borland.Vcl.TOperation Operation)
		{
			TComponentHelper.Notification(this, AComponent, Operation);
			// Clearing the reference on removal keeps it from pointing at a freed component. The
			// check goes through the Destination property, so at run time it is the global
			// logger's destination that is compared and cleared.
			if ((Operation == Borland.Vcl.TOperation.opRemove) && object.Equals(AComponent, Destination))
			{
				Destination = null;
			}
		}

		void Borland.Vcl.IComponentHooks.Notification(Component AComponent, Borland.Vcl.TOperation Operation)
		{
			this.Notification(AComponent, Operation);
		}

		/// <summary>
		/// The delegate is stored in every case; only outside the designer does the global logger
		/// get SendMsgHandler, or null when the delegate is null.
		/// </summary>
		protected internal virtual void SetOnSendMsg(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteSendMsgEvent Value)
		{
			FOnSendMsg = Value;
			if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) == 0)
			{
				if (FOnSendMsg != null)
				{
					Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.set_OnSendMsg(new Ralrevex.CodeSiteLogging.Vcl.TCodeSiteSendMsgEvent(this.SendMsgHandler));
				}
				else
				{
					Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.set_OnSendMsg(null);
				}
			}
		}

		/// <summary>
		/// Runs the Units.CodeSiteLogging static constructor, so that unit's static setup has
		/// happened before any property is forwarded to the global logger.
		/// </summary>
		static TCodeSiteProperties()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
		}

		/// <summary>
		/// These defaults are what the designer shows; at run time the properties read the global
		/// logger, so they have no effect there.
		/// </summary>
		public TCodeSiteProperties(Component AOwner)
		{
			TComponentHelper.Create(this, AOwner);
			FDestination = null;
			FEnabled = true;
			FCategory = "";
			FCategoryColor = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.DEFAULT_CATEGORY_COLOR;
			FCategoryFontColor = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.DEFAULT_CATEGORY_FONTCOLOR;
			FDateTimeFormat = "";
		}

		/// <summary>
		/// Disposed_ makes a second call do nothing. When this component has a send handler, the
		/// global handler is cleared before base disposal, so no message is routed to
		/// SendMsgHandler of a disposed component.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				if (FOnSendMsg != null)
				{
					Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.CodeSite.set_OnSendMsg(null);
				}
				base.Dispose();
				Disposed_ = true;
			}
		}

		public Ralrevex.CodeSiteLogging.Vcl.TCodeSiteAboutInfo get_About()
		{
			return FAboutInfo;
		}

		public void set_About(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteAboutInfo Value)
		{
			FAboutInfo = Value;
		}

		/// <summary>
		/// About is never written to a stream.
		/// </summary>
		public bool stored_About()
		{
			return false;
		}

		/// <summary>
		/// The default values here only let the designer decide whether to store a value; the
		/// fields get their starting values in the constructor.
		/// </summary>
		[DefaultValue((short) -1)]
		[Browsable(true)]
		public bool Enabled
		{
			get
			{
				return GetEnabled();
			}
			set
			{
				SetEnabled(value);
			}
		}

		[Browsable(true)]
		public string Category
		{
			get
			{
				return GetCategory();
			}
			[param: In]
			set
			{
				SetCategory(value);
			}
		}

		[Browsable(true)]
		[DefaultValue(0xFFFFFF)]
		public Borland.Vcl.TColor CategoryColor
		{
			get
			{
				return GetCategoryColor();
			}
			set
			{
				SetCategoryColor(value);
			}
		}

		[DefaultValue(0)]
		[Browsable(true)]
		public Borland.Vcl.TColor CategoryFontColor
		{
			get
			{
				return GetCategoryFontColor();
			}
			set
			{
				SetCategoryFontColor(value);
			}
		}

		[Browsable(true)]
		public string DateTimeFormat
		{
			get
			{
				return GetDateTimeFormat();
			}
			[param: In]
			set
			{
				SetDateTimeFormat(value);
			}
		}

		[Browsable(true)]
		public Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination Destination
		{
			get
			{
				return GetDestination();
			}
			set
			{
				SetDestination(value);
			}
		}

		/// <summary>
		/// Synchronized on an instance method locks on the instance, so a read of the handler and a
		/// change to it cannot interleave across threads.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Ralrevex.CodeSiteLogging.Vcl.TCodeSiteSendMsgEvent get_OnSendMsg()
		{
			return FOnSendMsg;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnSendMsg(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteSendMsgEvent Value)
		{
			SetOnSendMsg(Value);
		}

		public event TCodeSiteSendMsgEvent OnSendMsg
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				// Replaces any earlier handler instead of combining with it, so only the last
				// added handler is called.
				this.set_OnSendMsg(value);
			}
			remove
			{
				// Example: with handler A set, removing A leaves null, and at run time the global
				// handler is cleared; removing a handler that was never added leaves A in place.
				this.set_OnSendMsg((global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteSendMsgEvent)System.Delegate.Remove(this.get_OnSendMsg(), value));
			}
		}

		[return: TComponentName()]
		protected internal string GetName()
		{
			return TComponentHelper.GetName(this);
		}

		[return: TComponentName()]
		public string get_Name()
		{
			return GetName();
		}

		/// <summary>
		/// Virtual so a subclass can react to renaming; set_Name and the IComponentHooks member
		/// both route here.
		/// </summary>
		protected internal virtual void SetName([In] [TComponentName()] string NewName)
		{
			TComponentHelper.SetName(this, NewName);
		}

		void Borland.Vcl.IComponentHooks.SetName(string NewName)
		{
			this.SetName(NewName);
		}

		public void set_Name([In] [TComponentName()] string NewName)
		{
			SetName(NewName);
		}

		public bool stored_Name()
		{
			return TComponentHelper.stored_Name(this);
		}

		[return: Borland.Vcl.Variant]
		protected internal object GetTag()
		{
			return TComponentHelper.GetTag(this);
		}

		[Browsable(true)]
		[Borland.Vcl.Variant]
		public object Tag
		{
			[return: Borland.Vcl.Variant]
			get
			{
				return GetTag();
			}
			[param: Borland.Vcl.Variant]
			set
			{
				SetTag(value);
			}
		}

		protected internal void SetTag([Borland.Vcl.Variant] object Value)
		{
			TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([In] [TComponentName()] string NewName)
		{
			TComponentHelper.ChangeName(this, NewName);
		}

		protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
		{
			TComponentHelper.GetChildren(this, Proc, Root);
		}

		void Borland.Vcl.IComponentHooks.GetChildren(TGetChildProc Proc, Component Root)
		{
			this.GetChildren(Proc, Root);
		}

		protected internal virtual Component GetChildOwner()
		{
			return TComponentHelper.GetChildOwner(this);
		}

		Component Borland.Vcl.IComponentHooks.GetChildOwner()
		{
			return this.GetChildOwner();
		}

		protected internal virtual Component GetChildParent()
		{
			return TComponentHelper.GetChildParent(this);
		}

		Component Borland.Vcl.IComponentHooks.GetChildParent()
		{
			return this.GetChildParent();
		}

		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			return TComponentHelper.GetOwner(this);
		}

		System.MarshalByRefObject Borland.Vcl.IPersistent.GetOwner()
		{
			return this.GetOwner();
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
		/// Passed to the helper; a subclass override here runs once the component has been read
		/// from a stream.
		/// </summary>
		protected internal virtual void Loaded()
		{
			TComponentHelper.Loaded(this);
		}

		void Borland.Vcl.IComponentHooks.Loaded()
		{
			this.Loaded();
		}

		protected internal virtual void PaletteCreated()
		{
			TComponentHelper.PaletteCreated(this);
		}

		void Borland.Vcl.IComponentHooks.PaletteCreated()
		{
			this.PaletteCreated();
		}

		protected internal virtual void ReadState(Borland.Vcl.TReader Reader)
		{
			TComponentHelper.ReadState(this, Reader);
		}

		void Borland.Vcl.IComponentHooks.ReadState(Borland.Vcl.TReader Reader)
		{
			this.ReadState(Reader);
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

		void Borland.Vcl.IComponentHooks.SetChildOrder(Component Child, int Order)
		{
			this.SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating()
		{
			TComponentHelper.Updating(this);
		}

		void Borland.Vcl.IComponentHooks.Updating()
		{
			this.Updating();
		}

		protected internal virtual void Updated()
		{
			TComponentHelper.Updated(this);
		}

		void Borland.Vcl.IComponentHooks.Updated()
		{
			this.Updated();
		}

		protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
		{
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		void Borland.Vcl.IComponentHooks.ValidateRename(Component AComponent, string CurName, string NewName)
		{
			this.ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(Component AComponent)
		{
			TComponentHelper.ValidateContainer(this, AComponent);
		}

		void Borland.Vcl.IComponentHooks.ValidateContainer(Component AComponent)
		{
			this.ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(Component AComponent)
		{
			TComponentHelper.ValidateInsert(this, AComponent);
		}

		void Borland.Vcl.IComponentHooks.ValidateInsert(Component AComponent)
		{
			this.ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState(Borland.Vcl.TWriter Writer)
		{
			TComponentHelper.WriteState(this, Writer);
		}

		void Borland.Vcl.IComponentHooks.WriteState(Borland.Vcl.TWriter Writer)
		{
			this.WriteState(Writer);
		}

		/// <summary>
		/// Each public component member from here on hands its call and arguments unchanged to
		/// TComponentHelper, with this component as the first argument.
		/// </summary>
		public void DestroyComponents()
		{
			TComponentHelper.DestroyComponents(this);
		}

		public void Destroying()
		{
			TComponentHelper.Destroying(this);
		}

		public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action)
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

		public Borland.Vcl.TComponentEnumerator GetEnumerator()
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

		public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action)
		{
			return TComponentHelper.UpdateAction(this, Action);
		}

		public bool IsImplementorOf([In] [Borland.Delphi.IInterface] object I)
		{
			return TComponentHelper.IsImplementorOf(this, I);
		}

		public bool ReferenceInterface([In] [Borland.Delphi.IInterface] object I, Borland.Vcl.TOperation Operation)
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

		/// <summary>
		/// Assign and AssignTo go to TPersistentHelper; nothing in this class copies the logging
		/// properties between components.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
		}

		void Borland.Vcl.IPersistent.AssignTo(System.MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		public virtual void Assign(System.MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		/// <summary>
		/// Free and the object members below go to TObjectHelper.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(Borland.Delphi.ObjectClass))]
		public Borland.Delphi.ObjectClass ClassType()
		{
			return Borland.Delphi.TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// Static, with the metaclass passed as Self in place of a class reference; the same holds
		/// for each class method below.
		/// </summary>
		[TMethod(4u)]
		public static string ClassName(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static bool ClassNameIs(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: TAliasType(typeof(Borland.Delphi.ObjectClass))]
		public static Borland.Delphi.ObjectClass ClassParent(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass Self)
		{
			return Borland.Delphi.TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static System.Type ClassInfo(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static bool InheritsFrom(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass Self, Borland.Delphi.ObjectClass AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4u)]
		public static MemberInfo MethodAddress(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static string MethodName(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		/// <summary>
		/// Message is passed by reference, so a handler's change to it is seen by the caller.
		/// </summary>
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
	}

	/// <summary>Class type for Ralrevex.CodeSiteLogging.Vcl.TCSGlobalObject</summary>
	[Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
	public partial class TCSGlobalObject : TCodeSiteProperties
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public partial class GlobalObjectMetaclass : Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass
		{
			/// <summary>
			/// FClassParent names PropertiesClass, so the class chain of TCSGlobalObject leads back
			/// to TCodeSiteProperties.
			/// </summary>
			public GlobalObjectMetaclass()
			{
				FInstanceTypeHandle = typeof(Ralrevex.CodeSiteLogging.Vcl.TCSGlobalObject).TypeHandle;
				FClassParent = Ralrevex.CodeSiteLogging.Vcl.TCodeSiteProperties.PropertiesMetaclass.PropertiesClass;
			}

			/// <summary>
			/// Stores the single metaclass instance in GlobalObjectClass and runs the subclass's
			/// static constructor, which runs the Units.CodeSiteLogging one.
			/// </summary>
			static GlobalObjectMetaclass()
			{
				GlobalObjectClass = new Ralrevex.CodeSiteLogging.Vcl.TCSGlobalObject.GlobalObjectMetaclass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.TCSGlobalObject).TypeHandle);
			}

			/// <summary>
			/// Overrides the base CreateInstance, so creating through this metaclass yields a
			/// TCSGlobalObject rather than a TCodeSiteProperties.
			/// </summary>
			public override object CreateInstance(Component AOwner)
			{
				return new Ralrevex.CodeSiteLogging.Vcl.TCSGlobalObject(AOwner);
			}
		}

		static TCSGlobalObject()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
		}

		/// <summary>
		/// Adds no state; each setting and its switch between design-time field and global logger
		/// come from TCodeSiteProperties.
		/// </summary>
		public TCSGlobalObject(Component AOwner)
			:base(AOwner)
		{
		}
	}

	/// <summary>Class type for Ralrevex.CodeSiteLogging.Vcl.TCSObject</summary>
	[Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
	public partial class TCSObject : TCodeSiteLogger
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class CSObjectMetaclass : Ralrevex.CodeSiteLogging.Vcl.TCodeSiteLogger.LoggerMetaclass
		{
			/// <summary>
			/// The parent is LoggerClass, so TCSObject's class chain leads back to TCodeSiteLogger.
			/// </summary>
			public CSObjectMetaclass()
			{
				FInstanceTypeHandle = typeof(Ralrevex.CodeSiteLogging.Vcl.TCSObject).TypeHandle;
				FClassParent = Ralrevex.CodeSiteLogging.Vcl.TCodeSiteLogger.LoggerMetaclass.LoggerClass;
			}

			/// <summary>
			/// Stores the single metaclass instance in CSObjectClass and runs TCSObject's static
			/// constructor, and through it the Units.CodeSiteLogging one.
			/// </summary>
			static CSObjectMetaclass()
			{
				CSObjectClass = new Ralrevex.CodeSiteLogging.Vcl.TCSObject.CSObjectMetaclass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.TCSObject).TypeHandle);
			}

			/// <summary>
			/// Overrides the logger metaclass's CreateInstance, so this metaclass yields a
			/// TCSObject.
			/// </summary>
			public override object CreateInstance(Component AOwner)
			{
				return new Ralrevex.CodeSiteLogging.Vcl.TCSObject(AOwner);
			}
		}

		static TCSObject()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
		}

		/// <summary>
		/// Adds no state; all behavior comes from TCodeSiteLogger.
		/// </summary>
		public TCSObject(Component AOwner)
			:base(AOwner)
		{
		}
	}

	/// <summary>Class type for Ralrevex.CodeSiteLogging.Vcl.TCodeSiteObject</summary>
	[Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
	public partial class TCodeSiteObject : TCodeSiteLogger
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class CodeSiteObjectMetaclass : Ralrevex.CodeSiteLogging.Vcl.TCodeSiteLogger.LoggerMetaclass
		{
			/// <summary>
			/// The parent is LoggerClass, so TCodeSiteObject's class chain leads back to
			/// TCodeSiteLogger like TCSObject's.
			/// </summary>
			public CodeSiteObjectMetaclass()
			{
				FInstanceTypeHandle = typeof(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteObject).TypeHandle;
				FClassParent = Ralrevex.CodeSiteLogging.Vcl.TCodeSiteLogger.LoggerMetaclass.LoggerClass;
			}

			static CodeSiteObjectMetaclass()
			{
				// Keeps the single metaclass instance in CodeSiteObjectClass before running
				// TCodeSiteObject's static constructor.
				CodeSiteObjectClass = new Ralrevex.CodeSiteLogging.Vcl.TCodeSiteObject.CodeSiteObjectMetaclass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.TCodeSiteObject).TypeHandle);
			}

			public override object CreateInstance(Component AOwner)
			{
				// Overrides the logger metaclass's CreateInstance, so this metaclass yields a
				// TCodeSiteObject.
				return new Ralrevex.CodeSiteLogging.Vcl.TCodeSiteObject(AOwner);
			}
		}

		static TCodeSiteObject()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
		}

		/// <summary>
		/// Adds no state; all behavior comes from TCodeSiteLogger.
		/// </summary>
		public TCodeSiteObject(Component AOwner)
			:base(AOwner)
		{
		}
	}
}
