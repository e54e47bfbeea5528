using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Implements <see cref="ICommand"/> to change the profile of a <see cref="Tube"/>
    /// </summary>
    ///
    /// <seealso cref="ProjectCommand"/>
    ///
    public class ChangeProfileAndTransformCommand : ProjectCommand
    {
        #region Private Fields

        private Tube _tube;
        private MaterialProfile2D _newProfile;
        private MaterialProfile2D _oldProfile;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeProfileAndTransformCommand"/> class.
        /// </summary>
        /// <param name="manager"> The manager.</param>
        /// <param name="t">       The tube.</param>
        /// <param name="profile"> The new profile.</param>
        public ChangeProfileAndTransformCommand(ProjectCommandManager manager, Tube t, MaterialProfile2D profile) : base(manager)
        {
            // The old profile is captured at construction, so undo restores the profile the tube
            // had when the command was created.
            _tube = t;
            _oldProfile = new MaterialProfile2D(t.Profile, t.MaterialDescription);
            // A null profile falls back to the old profile, making Execute reapply the current
            // profile.
            if (profile != null)
            {
                _newProfile = profile;
            }
            else
            {
                _newProfile = _oldProfile;
            }
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// The execute
        /// </summary>
        /// <returns>True of succeed, false otherwise</returns>
        public override bool Execute()
        {
            // The profile change and its transform happen together in one call, and undo goes
            // through the same path.
            _tube.ChangeProfileAndTransform(_newProfile);
            return true;
        }

        /// <summary>
        /// The unexecute
        /// </summary>
        public override void Unexecute()
        {
            _tube.ChangeProfileAndTransform(_oldProfile);
        }

        #endregion Public Methods
        #region Public Properties

        /// <summary>
        /// Gets the description
        /// </summary>
        public override string Description
        {
            get
            {
                return TR.Translate("Profile of tube changed");
            }
        }

        #endregion Public Properties
    }
}
