// The game as the start program runs it: the host's scenes from Level1 on, driven by the host's commands.
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class World
    {
        protected readonly Commands Host = new Commands();

        protected World(string scene = "Level1")
        {
            // Engine and id.net state is static and shared by every test, so each world clears it
            // before loading a scene; tests run one at a time.
            Engine.Reset();
            Idnet.AppId = null;
            Idnet.User.Current = null;
            Idnet.ApiCallsCounter = 0;
            Scenes.Register();
            // A fixed seed makes random outcomes repeat from run to run.
            Random.InitState(1);
            Engine.LoadScene(scene);
            Host.Step();
        }

        protected string Run(string line)
        {
            return Host.Run(line);
        }

        protected static T Find<T>(string name) where T : Component
        {
            // GameObject.Find returns null when no active object has this name.
            return GameObject.Find(name).GetComponent<T>();
        }

        /// <summary>Runs host commands, each of which must succeed.</summary>
        protected void Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                // The host answers an empty string on success; any other reply fails the test.
                Assert.Equal("", Run(line));
            }
        }

        /// <summary>
        /// Registers through the id.net window (as its menu button opens it); that logs the user in. Time must run
        /// (level 1's help dialog closed) for the window to finish closing.
        /// </summary>
        protected void SignUp(string email = "ann@mail.test", string nickname = "ann", string password = "secret1")
        {
            Do("idnet register", "type Email " + email, "type Nickname " + nickname, "type Password " + password,
                "gui Register", "wait 0.5");
        }

        /// <summary>Logs in through the id.net login window.</summary>
        protected void LogIn(string email = "ann@mail.test", string password = "secret1")
        {
            Do("idnet login", "type Email " + email, "type Password " + password, "gui Login", "wait 0.5");
        }
    }
}
