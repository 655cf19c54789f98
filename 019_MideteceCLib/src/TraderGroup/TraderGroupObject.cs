/*
 * Wraps one TraderGroup and stores what it loads: one TraderGroupInfo, or a list with child lists
 * attached to parent entries. LoadTraderGroupInfo must run before LoadTraderGroupChilds, which
 * writes into the stored info.
 */
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.TraderGroup
{
    public class TraderGroupObject
    {
        public TraderGroup traderGroup = new TraderGroup();
        public List<Guid> traderGroupList = new List<Guid>();

        public TraderGroupInfo TraderGroupInfo_ { get; set; }
        public List<TraderGroupInfo> TraderGroupInfos_ { get; set; }

        public void LoadTraderGroupInfo(Guid pk)
        {
            TraderGroupInfo_ = traderGroup.GetDaten(pk);
        }

        public void LoadTraderGroupInfos(List<Guid> pk)
        {
            TraderGroupInfos_ = traderGroup.GetDaten(pk);

            foreach (TraderGroupInfo traderGroupInfo in TraderGroupInfos_)
            {
                if (traderGroupInfo.IsParent)
                {
                    // Throws InvalidOperationException if a parent entry has a null
                    // PK_PersonMaster. Entries that are not parents keep Childs null.
                    List<Tuple<Guid, string>> childs = traderGroup.GetChildDaten(traderGroupInfo.PK_PersonMaster.Value);
                    traderGroupInfo.Childs = childs;
                }
            }
        }

        public void LoadTraderGroupChilds(Guid pk)
        {
            List<Tuple<Guid, string>> childs = traderGroup.GetChildDaten(pk);
            // Throws NullReferenceException if LoadTraderGroupInfo has not been called first.
            TraderGroupInfo_.Childs = childs;
        }

    }
}
