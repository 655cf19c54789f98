/*
 * Gives a progress callback: group identifier, current and maximum counts, and name.
 */
using System;

namespace ValnoVio.eCLib.Gruppen
{
    public delegate void UpdateGroupEventHandler(Guid identifier, int current, int max, string groupName);
}
