// Stand-in for the console's GamerServicesComponent: hands finished guide operations back to
// their callbacks on the game's own thread, one frame at a time.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        private static readonly List<KeyValuePair<Task, AsyncCallback>> pending = new List<KeyValuePair<Task, AsyncCallback>>();

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        internal static void Pending(Task task, AsyncCallback callback)
        {
            lock (pending)
                pending.Add(new KeyValuePair<Task, AsyncCallback>(task, callback));
        }

        public override void Update(GameTime gameTime)
        {
            List<KeyValuePair<Task, AsyncCallback>> done;
            lock (pending)
            {
                done = pending.FindAll(p => p.Key.IsCompleted);
                pending.RemoveAll(p => p.Key.IsCompleted);
            }
            foreach (KeyValuePair<Task, AsyncCallback> operation in done)
            {
                if (operation.Key is Task<int?>)
                    Guide.MessageBoxClosed();
                operation.Value?.Invoke(operation.Key);
            }
            base.Update(gameTime);
        }
    }
}
