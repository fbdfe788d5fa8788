// Stand-in for the VSTO runtime (Microsoft.Office.Tools.Outlook and Microsoft.Office.Tools.Ribbon),
// which runs only inside Office. Load is the host-side part: it does what Outlook's runtime does
// when it loads an add-in, and makes the add-in's ribbons for each inspector the host opens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Office.Tools.Ribbon;
namespace Microsoft.Office.Tools.Outlook
{
	using Outlook = Microsoft.Office.Interop.Outlook;

	public interface IFormRegion { }

	public class FormRegionReadOnlyCollection : ReadOnlyCollection<IFormRegion>
	{
		public FormRegionReadOnlyCollection() : this(new List<IFormRegion>()) { }
		public FormRegionReadOnlyCollection(IList<IFormRegion> list) : base(list) { }
	}

	public class OutlookAddIn
	{
		public Outlook.Application Application { get; private set; }
		public event EventHandler Startup;
		public event EventHandler Shutdown;

		/// <summary>Runs before Startup, once Application is set.</summary>
		protected virtual void Initialize() { }

		// This add-in declares no form regions.
		public IList<IFormRegion> GetFormRegions() { return new List<IFormRegion>(); }
		public T GetFormRegions<T>(Outlook.Explorer explorer) where T : FormRegionReadOnlyCollection, new() { return new T(); }
		public T GetFormRegions<T>(Outlook.Inspector inspector) where T : FormRegionReadOnlyCollection, new() { return new T(); }

		/// <summary>Host-side: Outlook loads the add-in.</summary>
		public void Load(Outlook.Application application)
		{
			Application = application;
			Initialize();
			application.NewInspector += CreateRibbons;
			if (Startup != null) Startup(this, EventArgs.Empty);
		}

		/// <summary>Host-side: Outlook unloads the add-in.</summary>
		public void Unload()
		{
			Application.NewInspector -= CreateRibbons;
			if (Shutdown != null) Shutdown(this, EventArgs.Empty);
		}

		private void CreateRibbons(Outlook.Inspector inspector)
		{
			// The inspector's ribbon id, such as Microsoft.Outlook.Contact for a contact.
			string ribbonId = "Microsoft.Outlook." + inspector.CurrentItem.GetType().Name.Replace("Item", "");
			foreach (Type type in GetType().Assembly.GetTypes())
			{
				if (type.IsAbstract || !typeof(OfficeRibbon).IsAssignableFrom(type))
					continue;
				OfficeRibbon ribbon = (OfficeRibbon)Activator.CreateInstance(type, true);
				if (Array.IndexOf((ribbon.RibbonType ?? "").Split(','), ribbonId) < 0)
					continue;
				ribbon.Context = inspector;
				RibbonReadOnlyCollection.All.Add(ribbon);
				ribbon.RaiseLoad();
			}
		}
	}
}

namespace Microsoft.Office.Tools.Ribbon
{
	public class RibbonReadOnlyCollection : IEnumerable<OfficeRibbon>
	{
		/// <summary>
		/// One list serves the whole process: a ribbon is added for each inspector opened and never
		/// removed, even by Unload, so a collection with no context also lists the ribbons made
		/// under earlier loads.
		/// </summary>
		internal static readonly List<OfficeRibbon> All = new List<OfficeRibbon>();
		private object _context;

		public T GetRibbon<T>() where T : OfficeRibbon
		{
			foreach (OfficeRibbon ribbon in this)
				if (ribbon is T) return (T)ribbon;
			return null;
		}

		/// <summary>The ribbons made for one inspector.</summary>
		public T GetRibbonContextCollection<T>(object context) where T : RibbonReadOnlyCollection, new()
		{
			T collection = new T();
			collection._context = context;
			return collection;
		}

		public IEnumerator<OfficeRibbon> GetEnumerator()
		{
			return All.FindAll(r => _context == null || r.Context == _context).GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class RibbonUIEventArgs : EventArgs { }

	public class RibbonControlEventArgs : EventArgs
	{
		internal RibbonControlEventArgs(RibbonControl control) { Control = control; }
		public RibbonControl Control { get; private set; }
	}

	public class OfficeRibbon : Component
	{
		public OfficeRibbon() { Tabs = new List<RibbonTab>(); }
		public object Context { get; internal set; }
		public string RibbonType { get; set; }
		public IList<RibbonTab> Tabs { get; private set; }
		public event EventHandler<RibbonUIEventArgs> Load;
		internal void RaiseLoad() { if (Load != null) Load(this, new RibbonUIEventArgs()); }
	}

	public class RibbonComponent : Component
	{
		public string Name { get; set; }
		public string Label { get; set; }
	}

	public class RibbonTab : RibbonComponent
	{
		public RibbonTab() { Groups = new List<RibbonGroup>(); }
		public IList<RibbonGroup> Groups { get; private set; }
	}

	public class RibbonGroup : RibbonComponent
	{
		public RibbonGroup() { Items = new List<RibbonControl>(); }
		public IList<RibbonControl> Items { get; private set; }
	}

	public class RibbonControl : RibbonComponent
	{
		public RibbonControl() { Enabled = true; }
		public bool Enabled { get; set; }
	}

	public class RibbonButton : RibbonControl
	{
		public event EventHandler<RibbonControlEventArgs> Click;

		/// <summary>Host-side: the user clicked the button.</summary>
		public void PerformClick() { if (Enabled && Click != null) Click(this, new RibbonControlEventArgs(this)); }
	}
}
