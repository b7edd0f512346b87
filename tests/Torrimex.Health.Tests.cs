/*
 * Tests HealthController against the single native module, using direct Health.Start calls as a
 * probe. Health.Start returning false means the module was already running, and true means it had
 * been stopped. Each test leaves the module stopped so the next one can start it. Other tests
 * check that a failed start reaches the caller as a SerializableException that survives binary
 * serialization, that data sent in reaches a registered callback in order, and that ModuleChecker
 * reports an absent file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;

using Torrimex.InteropCommon;
using Torrimex.RemotingCommon;
using Xunit;

namespace Torrimex.Health.Tests
{
    /// <summary>
    /// One class, so the tests that share the one native module never run at the same time.
    /// </summary>
    public class HealthControllerTests
    {
        [Fact]
        public void StartRunsTheModuleOnce()
        {
            using (HealthController controller = new HealthController(new Form()))
            {
                controller.Start();
                // The second Start must not start the module again, and the direct Health.Start
                // below returns false because the module is already running.
                controller.Start();

                Assert.True(controller.IsRunning);
                Assert.False(Health.Start());
            }
        }

        [Fact]
        public void StopEndsTheModule()
        {
            using (HealthController controller = new HealthController(new Form()))
            {
                controller.Start();
                controller.Stop();

                Assert.False(controller.IsRunning);
                // True here proves Stop released the module, and the Health.Stop that follows
                // leaves it stopped again.
                Assert.True(Health.Start());
                Health.Stop();
            }
        }

        [Fact]
        public void DisposeStopsARunningController()
        {
            // There is no using block here, because the explicit Dispose call is the behaviour
            // under test.
            HealthController controller = new HealthController(new Form());
            controller.Start();
            controller.Dispose();

            Assert.False(controller.IsRunning);
            Assert.True(Health.Start());
            Health.Stop();
        }

        [Fact]
        public void FailedStartReachesTheCallerAsSerializableException()
        {
            // Starting the module directly makes the controller's own Start fail; the Health.Stop
            // after the using block undoes this.
            Health.Start();
            using (HealthController controller = new HealthController(new Form()))
            {
                SerializableException e = Assert.Throws<SerializableException>(controller.Start);
                Assert.False(controller.IsRunning);

                // The binary round trip checks that the message survives as a remote caller would
                // receive it.
                BinaryFormatter formatter = new BinaryFormatter();
                MemoryStream stream = new MemoryStream();
                formatter.Serialize(stream, e);
                stream.Position = 0;
                Assert.Equal("Cannot start HealthController", ((Exception)formatter.Deserialize(stream)).Message);
            }
            Health.Stop();
        }

        [Fact]
        public void DataInReachesTheRegisteredCallbackInOrder()
        {
            List<string> received = new List<string>();
            Health.DataCallbackProc callback = (data, length) =>
            {
                // The pointer is valid only during the callback.
                byte[] bytes = new byte[length];
                Marshal.Copy(data, bytes, 0, length);
                received.Add(Encoding.UTF8.GetString(bytes));
            };
            Health.RegisterDataCallback(callback);
            using (HealthController controller = new HealthController(new Form()))
            {
                controller.Start();
                foreach (string item in new[] { "first", "second" })
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(item);
                    Health.DataIn(bytes, bytes.Length);
                }
            }
            // Keeps the delegate reachable until after the controller is disposed, so the garbage
            // collector cannot reclaim it while the module might still call it.
            GC.KeepAlive(callback);

            Assert.Equal(new[] { "first", "second" }, received);
        }

        [Fact]
        public void ModuleCheckerMissesAModuleThatIsNotThere()
        {
            // Exists looks only in the application's base directory, so a file name absent there
            // gives false.
            Assert.False(ModuleChecker.Exists("missing.dll"));
        }
    }
}
