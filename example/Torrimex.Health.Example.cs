/*
 * Starts the Health module through a HealthController bound to a new Form and prints whether it is
 * running. If it is, it registers a callback, sends each command-line argument to the module as
 * UTF-8 bytes and prints what comes back. Then it stops the module and prints the running state
 * again.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Torrimex.Health.Example
{
    public static class Program
    {
        // Static, so the delegate stays alive while the module holds it.
        private static readonly Health.DataCallbackProc DataCallback = OnData;

        public static void Main(string[] args)
        {
            // Nested using statements dispose in reverse order, so the controller is disposed
            // before the form it was given.
            using (Form form = new Form())
            using (HealthController controller = new HealthController(form))
            {
                controller.Start();
                Console.WriteLine("IsRunning: " + controller.IsRunning);

                // A missing module leaves it stopped, and then any Health call throws.
                if (controller.IsRunning)
                {
                    Health.RegisterDataCallback(DataCallback);
                    foreach (string arg in args)
                    {
                        byte[] data = Encoding.UTF8.GetBytes(arg);
                        // The length is the byte count, not the character count: "é" encodes to 2
                        // bytes.
                        Health.DataIn(data, data.Length);
                    }
                }

                controller.Stop();
                Console.WriteLine("IsRunning: " + controller.IsRunning);
            }
        }

        /// <summary>
        /// Copies exactly length bytes out of the native pointer before decoding them as UTF-8; a
        /// length of 0 prints "Received: " with nothing after it.
        /// </summary>
        private static void OnData(IntPtr data, int length)
        {
            byte[] bytes = new byte[length];
            Marshal.Copy(data, bytes, 0, length);
            Console.WriteLine("Received: " + Encoding.UTF8.GetString(bytes));
        }
    }
}
