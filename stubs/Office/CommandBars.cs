// Stand-in for Office's command bars (Microsoft.Office.Core), which need an Office host. A plain
// in-memory tree of controls; Execute is the host-side click.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
	/// <summary>
	/// Id, Parameter, Before and Temporary are ignored and each control goes last; in Office,
	/// Before sets the position and Temporary removes the control when Office closes.
	/// </summary>
	public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public class CommandBarControl
	{
		public string Caption { get; set; }
		public bool Visible { get; set; }
		public string Tag { get; set; }
	}

	public class CommandBarControls : IEnumerable
	{
		private readonly List<CommandBarControl> _controls = new List<CommandBarControl>();
		public int Count { get { return _controls.Count; } }
		public IEnumerator GetEnumerator() { return _controls.GetEnumerator(); }

		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			CommandBarControl control = (MsoControlType)Type == MsoControlType.msoControlPopup
				? (CommandBarControl)new CommandBarPopup() : new CommandBarButton();
			_controls.Add(control);
			return control;
		}
	}

	public class CommandBar
	{
		public CommandBar() { Controls = new CommandBarControls(); }
		public CommandBarControls Controls { get; private set; }
	}

	public class CommandBarPopup : CommandBarControl
	{
		public CommandBarPopup() { Controls = new CommandBarControls(); }
		public CommandBarControls Controls { get; private set; }
	}

	public class CommandBarButton : CommandBarControl
	{
		public event _CommandBarButtonEvents_ClickEventHandler Click;

		/// <summary>Host-side: the user clicked the button.</summary>
		public void Execute()
		{
			bool cancel = false;
			if (Click != null) Click(this, ref cancel);
		}
	}
}
