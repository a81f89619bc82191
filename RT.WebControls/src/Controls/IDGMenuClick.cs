namespace WebControls.Controls
{
    /// <summary>
    /// A page that implements this is asked before a pMenu link is followed on a post-back (form
    /// field "DGMenuClick"); the link is followed only when MenuClick returns true, so the page
    /// can save its data first.
    /// </summary>
    public interface IDGMenuClick
    {
        bool MenuClick();
    }
}
