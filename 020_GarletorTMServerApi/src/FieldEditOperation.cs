/*
 * Flags enum of field and template edit kinds; each value is its own bit, so several can be
 * OR-combined, with NotSet as zero.
 */
using System;

namespace Garletor.TMServer.Api
{
    [Flags]
	public enum FieldEditOperation
	{
        NotSet = 0x0,
        NewFields = 0x1,
        DeleteFields = 0x2,
        RenameField = 0x4,
        FieldTypeChanged = 0x8,
        NewPickListValues = 0x10,
        DeletePicklistValue = 0x20,
        RenamePickListValue = 0x40,
        DeleteTemplateAndAssociatedTranslationMemoryEntries = 0x100,
        DeleteTemplate = 0x200
	}
}
