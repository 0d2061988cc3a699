/*
 * Holds the single application-wide App, created by the static constructor before Current is first
 * read; that instance owns one State, so every caller of App.Current.State shares the same
 * selection.
 */
namespace DataLogger.TaltarexManager
{
    public class App
    {
        /// <summary>
        /// Application singleton
        /// </summary>
        private static App _current;
        public static App Current
        {
            get
            {
                return _current;
            }
        }

        protected State _state;
        public State State
        {
            get { return _state; }
        }

        protected App()
        {
            _state = new State();
        }

        static App()
        {
            _current = new App();
        }
    }
}
