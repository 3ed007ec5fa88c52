/*
 * Contract for a map node view that holds its data and name, shows visited and current highlights
 * and records its row index.
 */
namespace Astrea
{
    public interface INodeView
    {
        void SetData(NodeViewData data);
        NodeViewData GetData();
        void SetName(string name);
        string GetName();
        void SetVisitedHighlight(bool wasVisited);
        void SetCurrentHighlight(bool isCurrent);
        void SetRowIndex(int index);
    }
}
