namespace SOLSAREL.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using BELTETRA.OCDotNet;

    /// <summary>
    /// Class ShapePartnerList.
    /// </summary>
    public class ShapePartnerList
    {
        #region Fields

        private readonly List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the shapes.
        /// </summary>
        ///
        /// <value>The shapes.</value>
        public IEnumerable<OCTopoDS_Shape> Shapes => this.shapes;

        /// <summary>
        /// Gets the number of.
        /// </summary>
        ///
        /// <value>The count.</value>
        public int Count => this.shapes.Count;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds to the given items.
        /// </summary>
        ///
        /// <param name="shape">    The shape.</param>
        public void Add(OCTopoDS_Shape shape)
        {
            // Adds a shape only when neither it nor a partner is already stored.
            if (!this.Contains(shape))
            {
                this.shapes.Add(shape);
            }
        }

        /// <summary>
        /// Removes all of the given items.
        /// </summary>
        public void Clear()
        {
            this.shapes.Clear();
        }

        /// <summary>
        /// Gets the given items.
        /// </summary>
        ///
        /// <param name="shape">    The shape.</param>
        ///
        /// <returns>The OCTopoDS_Shape.</returns>
        public OCTopoDS_Shape Get(OCTopoDS_Shape shape)
        {
            // Matches by reference first, then by IsPartner; gives the stored entry, which may not
            // be the object passed in.
            return this.shapes.FirstOrDefault(s => ReferenceEquals(shape, s) || shape.IsPartner(s));
        }

        /// <summary>
        /// Queries if 'Contains' is true.
        /// </summary>
        ///
        /// <param name="shape">    The shape.</param>
        ///
        /// <returns>True if the object is in this collection, false if not.</returns>
        public bool Contains(OCTopoDS_Shape shape)
        {
            return this.Get(shape) != null;
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        ///
        /// <param name="shape">    The shape.</param>
        ///
        /// <returns>An int.</returns>
        public int IndexOf(OCTopoDS_Shape shape)
        {
            // Gives -1 when no match is found, since IndexOf(null) finds no entry.
            return this.shapes.IndexOf(this.Get(shape));
        }

        /// <summary>
        /// Items the of type.
        /// </summary>
        ///
        /// <typeparam name="T">.</typeparam>
        ///
        /// <returns>An enumerator that allows foreach to be used to process items of type in this collection.</returns>
        public IEnumerable<T> ItemsOfType<T>()
        where T : OCTopoDS_Shape
        {
            foreach (var shape in this.shapes)
            {
                if (shape is T)
                {
                    yield return (T)shape;
                }
            }
        }

        /// <summary>
        /// Removes the given items.
        /// </summary>
        ///
        /// <param name="shape">The shape.</param>
        public void Remove(OCTopoDS_Shape shape)
        {
            // Removes the stored partner, which may be a different object than the argument.
            var foundShape = this.Get(shape);
            if (foundShape != null)
            {
                this.shapes.Remove(foundShape);
            }
        }

        /// <summary>
        /// Toggles the given items.
        /// </summary>
        ///
        /// <param name="shape">The shape.</param>
        public void Toggle(OCTopoDS_Shape shape)
        {
            if (this.Contains(shape))
            {
                this.Remove(shape);
            }
            else
            {
                this.Add(shape);
            }
        }

        #endregion Methods
    }
}
