using System;
using System.Collections.Generic;

namespace Autodesk.SteelConnectionsUI
{
    /// <summary>
    /// A steel connection registered in the connections palette: its guid, its name and the command
    /// (the engine's internal connection name) that creates it.
    /// </summary>
    internal class PaletteItem
    {
        internal PaletteItem(Guid connectionGuid, string name, string command)
        {
            ConnectionGuid = connectionGuid;
            Name = name;
            Command = command;
        }

        internal Guid ConnectionGuid { get; }
        internal string Name { get; }
        internal string Command { get; }
    }

    /// <summary>
    /// The steel connections registered locally, by guid. Detailed connection types are matched to
    /// their registration through the type's connection guid.
    /// </summary>
    internal class ConnectionTypesContainer
    {
        private static readonly ConnectionTypesContainer s_instance = new ConnectionTypesContainer();
        private readonly Dictionary<Guid, PaletteItem> _items = new Dictionary<Guid, PaletteItem>();

        internal static ConnectionTypesContainer Instance => s_instance;

        internal void Register(PaletteItem item) => _items[item.ConnectionGuid] = item;

        /// <summary>The registration of the connection with the guid; null when none is registered.</summary>
        internal PaletteItem GetConnectionByType(Guid connectionGuid) => _items.TryGetValue(connectionGuid, out PaletteItem item) ? item : null;
    }
}
