using System.Reflection;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Represents a command object that can change one property on one object
    /// </summary>
    public class ChangePropertyCommand : UndoCommand
    {
        /// <summary>
        /// The object whose property is associated with the command.
        /// </summary>
        private object subject;

        /// <summary>
        /// The original value of the property
        /// </summary>
        private object oldValue;

        /// <summary>
        /// the new value to be assigned to the property
        /// </summary>
        private object newValue;

        /// <summary>
        /// The name of the property.
        /// </summary>
        private string propertyName;

        /// <summary>
        /// PropertyInfo for the given property and class, properly cached via .Net reflection.
        /// </summary>
        private PropertyInfo propInfo;

        /// <summary>
        /// Creates a new instance of the command with the associated object, property name, and new value
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="propertyName"></param>
        /// <param name="newValue"></param>
        public ChangePropertyCommand(object subject, string propertyName, object newValue)
        {
            //Assign the description to the name of the property
            this.Description = propertyName;
            // save references to the subject object and property name
            this.subject = subject;
            // Name lookup is by exact, case-sensitive public property name.
            this.propertyName = propertyName;

            // save the new value and cache the PropertyInfo object for this instance.
            this.newValue = newValue;
            // GetProperty returns null for an unknown name, so the GetValue call below throws. A
            // name that matches overloaded indexers throws AmbiguousMatchException.
            this.propInfo = subject.GetType().GetProperty(propertyName);

            //Get the old (original value) of the property.
            this.oldValue = propInfo.GetValue(subject);
        }

        public override void Execute()
        {
            propInfo.SetValue(subject,this.newValue);
        }

        public override void Unexecute()
        {
            propInfo.SetValue(subject,this.oldValue);
        }
    }

}
