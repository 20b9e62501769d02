/*
 * Describes a change to cloud key-value data made outside the app: why it happened, and for each
 * changed key its old and new values, each tagged with a value type.
 */
using UnityEngine;

public struct JCloudDataExternalChange
{
	public JCloudDataChangeReason Reason;
	public JCloudKeyValueChange[] ChangedKeyValues;
}

public enum JCloudDataChangeReason
{
	JCloudDataServerChange,
	JCloudDataInitialSyncChange,
	JCloudDataQuotaViolationChange,
	JCloudDataAccountChange,
}

public enum JCloudDataValueType
{
    JCloudDataNull,
    JCloudDataInt,
    JCloudDataFloat,
    JCloudDataString,
}

public struct JCloudKeyValueChange
{
    public string Key;
    public JCloudDataValueType OldValueType;
    public object OldValue;
    public JCloudDataValueType NewValueType;
    public object NewValue;
}
