/*
 * Flags for source and target item counts; each combined member ORs one source bit with one target
 * bit.
 */
using System;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
	[Flags]
	public enum ItemBatchMode
	{
		SingleSourceItem = 0x01,
		MultipleSourceItems = 0x02,
		SingleTargetItem = 0x04,
		MultipleTargetItems = 0x08,
		SingleSourceSingleTargetItem = 0x01 | 0x04,
		SingleSourceMultipleTargetItems = 0x01 | 0x08,
		MultipleSourceItemsSingleTargetItem = 0x02 | 0x04,
		MultipleSourceItemsMultipleTargetItems = 0x02 | 0x08
	}
}
