/*
 * Maps tab control type names to descriptors holding their page type and the property names for
 * the selected page and its item, indexed by both control type and page type. Control types that
 * share a page type are chained through e in registration order, with the first one kept in the
 * page table.
 */
using System.Collections;

internal class TabPageRegistry
{
	public TabPageRegistry()
	{
		this.byControl = new Hashtable();
		this.byPage = new Hashtable();
		this.Register("System.Windows.Forms.TabControl", "System.Windows.Forms.TabPage", "SelectedTab", null);
		this.Register("DevComponents.DotNetBar.TabControl", "DevComponents.DotNetBar.TabControlPanel", "SelectedTab", "TabItem");
		this.Register("Syncfusion.Windows.Forms.Tools.TabControlAdv", "Syncfusion.Windows.Forms.Tools.TabPageAdv", "SelectedTab", null);
		this.Register("Infragistics2.Win.UltraWinTabControl.UltraTabControl", "Infragistics2.Win.UltraWinTabControl.UltraTabPageControl", "SelectedTab", "Tab");
		this.Register("Infragistics.Win.UltraWinTabControl.UltraTabControl", "Infragistics.Win.UltraWinTabControl.UltraTabPageControl", "SelectedTab", "Tab");
		this.Register("Actco.Afl.Client.AsiWinControls.TabCtl", "Actco.Afl.Client.AsiWinControls.Tab", "CurrentTab", "ID");
		this.Register("Polar.WebSync.Comps.HeaderControl", "Polar.WebSync.Comps.HeaderPage", "SelectedPage", null);
		// Reuses a page type registered above, so this mapping is chained after that one.
		this.Register("Deltek.Framework.Controls.Client.TabControl", "Infragistics.Win.UltraWinTabControl.UltraTabPageControl", "SelectedTab", "Tab");
	}

	public void Register(string controlType, string pageType, string selectedProperty, string itemProperty)
	{
		TabMapping existing;
		TabMapping mapping = new TabMapping(controlType, pageType, selectedProperty, itemProperty);
		// Hashtable.Add throws ArgumentException on a repeated key, so each control type can be
		// registered only once.
		this.byControl.Add(controlType, mapping);
		existing = (TabMapping) this.byPage[pageType];
		if (existing == null)
		{
			this.byPage.Add(pageType, mapping);
		}
		else
		{
			TabMapping last = existing;
			// Walks to the end of the chain so that later registrations follow earlier ones.
			while (last.e != null)
			{
				last = last.e;
			}
			last.e = mapping;
		}
	}

	public TabMapping FindByControl(string controlType)
	{
		return (TabMapping) this.byControl[controlType];
	}

	/// <summary>
	/// Returns only the first mapping for a shared page type; the others are reached through e.
	/// </summary>
	public TabMapping FindByPage(string pageType)
	{
		return (TabMapping) this.byPage[pageType];
	}

	private Hashtable byControl;

	private Hashtable byPage;
}
