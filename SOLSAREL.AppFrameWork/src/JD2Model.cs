/*
 * Tree node used as a model, adding a file path that its archive methods neither write nor read.
 */
using System;
using WindMill.Archive;

namespace SOLSAREL.AppFrameWork
{
    public class JD2Model : JD2Node
    {
        public String FilePath { get; set; }
        public JD2Model()
        {

        }

        public JD2Model(JD2Model orginal) : base(orginal)
        {

        }

  
    }
}
