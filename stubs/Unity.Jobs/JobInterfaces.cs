// Stand-in for Unity.Jobs' job interfaces: the Execute methods a job struct implements.
namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    public interface IJobFor
    {
        void Execute(int index);
    }

    public interface IJobParallelFor
    {
        void Execute(int index);
    }
}
