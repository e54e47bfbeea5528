/*
 * Base result of a detection. It starts as not detected, records the name of the detected type and
 * creates a debug shape group under that name.
 */
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib.Import
{
   public class DetectionResult
   {
      public DetectionResult(string typeName)
      {
         IsDetected = false;
         TypeName = typeName;
         DebugShapes = new DebugShapes(typeName);
      }
      // Indicates if Detection was possible
      public bool IsDetected { get; set; }
      public string TypeName { get; private set; }

      /// <summary>
      /// Collects exceptions raised during detection.
      /// </summary>
      public List<Exception> Exceptions = new List<Exception>();

      // Debugshapes as created in use case
      public DebugShapes DebugShapes { get; private set; }
   }
}
