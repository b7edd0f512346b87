namespace Torrimex.Cip.RemotingInterfaces
{
    /// <summary>
    /// A controller that other applications start and stop through Remoting.
    /// </summary>
    public interface IController
    {
        void Start();

        void Stop();

        bool IsRunning { get; }
    }
}
