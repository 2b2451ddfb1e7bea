/*
 * Names for source and destination item settings and streams. Values count from zero in
 * declaration order, so inserting a member renumbers every later member.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	public enum WellKnownSystemProperty
	{
		Base64Data,
		BufferSize,
		Files,
		Recursive,
		Replace,
		SourceItem,
		SourcePath,
		SourcePaths,
		SourceFileMode,
		SourceFileSystemRights,
		SourceFileShare,
		SourceFileOptions,
		SourceAccessControlSections,
		SourceBufferSize,
		Stream,
		TargetItem,
		DestinationPath,
		DestinationPaths,
		DestinationFileMode,
		DestinationFileSystemRights,
		DestinationFileShare,
		DestinationFileOptions,
		DestinationAccessControlSections,
		DestinationBufferSize
	}
}
