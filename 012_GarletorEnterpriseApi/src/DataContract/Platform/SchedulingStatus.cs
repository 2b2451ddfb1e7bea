/*
 * Statuses are grouped by the hex digit above the low byte into phases from 0x1xx to 0x9xx, and
 * each Begin member names the first value of a phase. For example, Dispatch is 0x201; shifting it
 * right by 8 gives 2, the same phase as BeginScheduling (0x200).
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	public enum SchedulingStatus
	{
		Unknown = 0x000,
		Unprocessed = 0x100,
		Pending = 0x101,
		Waiting = 0x102,
		Reschedule = 0x103,
		Scheduled = 0x200,
		Dispatch = 0x201,
		Executing = 0x300,
		Dispatched = 0x301,
		StatusQuery = 0x302,
		Executed = 0x400,
		Callback = 0x402,
		Closed = 0x500,
		Completed = 0x501,
		CallbackSuccess = 0x502,
		Error = 0x900,
		BadMessage = 0x901,
		DispatchFailed = 0x902,
		CallbackFailed = 0x903,
		LoadBalancingFailed = 0x904,
		BeginUnprocessed = Unprocessed,
		BeginScheduling = Scheduled,
		BeginExecuting = Executing,
		BeginCompleted = Executed,
		BeginClosed = Closed,
		BeginError = Error
	}
}
