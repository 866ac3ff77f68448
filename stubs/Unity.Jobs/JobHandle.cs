// Stand-in for Unity.Jobs.JobHandle: the handle of a job that already ran when it was scheduled.
namespace Unity.Jobs
{
    public struct JobHandle
    {
        public void Complete()
        {
        }
    }
}
