using System;
using UnityEngine;

public struct JCloudDocumentVersions
{
	public string versionsHash;
	
	public JCloudDocumentVersionMetadata[] versionsMetadata;
}

/// <summary>
/// uniqueIdentifier is raw bytes identifying one stored version of a document.
/// </summary>
public struct JCloudDocumentVersionMetadata
{
	public byte[] uniqueIdentifier;
	public DateTime modificationDate;
	public bool isCurrent;
}

/// <summary>
/// Failure kinds a cloud document operation can report.
/// </summary>
public enum JCloudDocumentError
{
	PluginError,
	InvalidArguments,
	DocumentNotFound,
	OverwriteError,
	NativeError,
	CloudUnavailable,
	InvalidVersionIdentifier,
	InvalidVersionsHash,
	DownloadTimeout,
	InvalidPlatform,
	SyncError,
}

/// <summary>
/// Lifecycle states of a cloud document, from closed through opening to normal, conflicted or
/// read-only.
/// </summary>
public enum JCloudDocumentState
{
	JCloudDocumentStateClosed,
	JCloudDocumentStateOpening,
	JCloudDocumentStateNormal,
	JCloudDocumentStateInConflict,
	JCloudDocumentStateEditingDisabled,
}
//
// A structure that encapsulates a document name and change type.
// This gets sent to the application when there is a change to the files and the
// iCloud document storage directory.
//
public struct JCloudDocumentExternalChange
{
	public string path;
	public JCloudDocumentChangeType change;
}

public enum JCloudDocumentChangeType
{
	Added,
	Changed,
	Removed,
}
