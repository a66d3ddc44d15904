using BaseEngine;
using BaseTypes;

namespace CPC.Engines.MultiChannel
{
    /// <summary>
    /// A video window of one of several graphs.
    /// </summary>
    public interface IBaseVideoWindow
    {
        /// <summary>
        /// A channel is set on the graph by a way other than the engine's own modes.
        /// </summary>
        void IBaseVideoWindow_NotEngineModes_OnSetChannel(GraphID graphID, Channel ch);
    }
}
