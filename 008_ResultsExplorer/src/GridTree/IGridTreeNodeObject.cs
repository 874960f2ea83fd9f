namespace ResultsExplorer.GridTree
{
    /// <summary>
    /// The data object behind a row of the grid tree.
    /// </summary>
    public interface IGridTreeNodeObject
    {
        bool IsChecked { get; set; }

        bool IsExpanded { get; set; }
    }

    /// <summary>
    /// A cell of the grid tree.
    /// </summary>
    public interface IGridTreeCell
    {
        GridTreeRow OwningGridTreeRow();
    }

    /// <summary>
    /// A grid tree cell that shows a progress percentage.
    /// </summary>
    public interface IGridTreeProgressCell
    {
        void SetProgress(double percent);

        double GetProgress();
    }
}
