namespace Taldalio.Office.Outlook.Addin.VDialer
{
    /// <summary>
    /// Helper class exposing Ribbon defined in Ribbon 'VDialerContactRibbon'
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "9.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonReadOnlyCollection
    {
        /// <summary>
        ///  Gets the ribbon Vonage.
        /// </summary>
        internal VDialerContactRibbon Vonage
        {
            get
            {
                return this.GetRibbon<VDialerContactRibbon>();
            }
        }
        
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get
            {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector);
            }
        }
    }

    /// <summary>
    /// Helper class providing access to the add-in, its ribbons and its form regions.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "9.0.0.0")]
    internal sealed class Globals
    {
        
    private Globals()
    {
    }

        private static VDialerAddIn _VDialerAddIn;
        private static ThisRibbonCollection _ThisRibbonCollection;
        private static ThisFormRegionCollection _ThisFormRegionCollection;

        /// <summary>
        /// Gets the add-in instance; it can be set only once.
        /// </summary>
        /// <returns>A <see cref="VDialerAddIn"/> object.</returns>
        internal static VDialerAddIn VDialerAddIn {
            get {
                return _VDialerAddIn;
            }
            set {
                if (_VDialerAddIn == null) {
                    _VDialerAddIn = value;
                }
                else {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        /// <summary>
        /// Gets the read-only ThisRibbonCollection.
        /// </summary>
        internal static ThisRibbonCollection Ribbons {
            get {
				if (_ThisRibbonCollection == null) {
				    _ThisRibbonCollection = new ThisRibbonCollection();
				}
                return _ThisRibbonCollection;
            }
        }
        
        /// <summary>
        /// Gets the read-only ThisFormRegionCollection.
        /// </summary>
        internal static ThisFormRegionCollection FormRegions {
            get {
				if (_ThisFormRegionCollection == null) {
				    _ThisFormRegionCollection = new ThisFormRegionCollection(VDialerAddIn.GetFormRegions());
				}
                return _ThisFormRegionCollection;
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ThisFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionReadOnlyCollection
    {
        public ThisFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list)
            : base(list)
        {

        }
        
        /// <summary>
        ///  Gets the WindowFormRegionCollection collection for a specified explorer if present
        /// </summary>
        /// <param name="explorer">Parent explorer for the WindowFormRegionCollection collection</param>
        internal WindowFormRegionCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get
            {
                return Globals.VDialerAddIn.GetFormRegions<WindowFormRegionCollection>(explorer);
            }
        }

        /// <summary>
        ///  Gets the WindowFormRegionCollection collection for a specified inspector if present
        /// </summary> 
        /// <param name="inspector">Parent inspector for the WindowFormRegionCollection collection</param>
        internal WindowFormRegionCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get
            {
                return Globals.VDialerAddIn.GetFormRegions<WindowFormRegionCollection>(inspector);
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class WindowFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionReadOnlyCollection
    {        
    }
}
