// Stand-in for XNA's GamerServices Guide, which MonoGame does not have: its on-screen keyboard
// becomes a question on the program's console.
using System;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Asks on the console in the background; the result completes with the line typed, or
        /// null when input has ended.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Task<string> input = Task.Run(() =>
            {
                Console.WriteLine(title + ": " + description);
                return Console.ReadLine();
            });
            if (callback != null)
                input.ContinueWith(t => callback(t));
            return input;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }
    }
}
