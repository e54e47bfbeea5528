/*
 * Validates tubes and projects by running lists of check methods that append ModelVerifyResult
 * entries to a shared results collection. TubeVerifier runs its three checks on a tube and ignores
 * their return values; ProjectVerifier runs its five in a fixed order and stops when a check
 * returns a negative number, which only the null and empty-project checks do. The project's tube
 * check passes every tube to a new TubeVerifier, so tube findings land in the same collection. An
 * exception from a check is caught and recorded as a Panic result with no subject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeVerifier
    {
        private List<ModelCheck> _checks = new List<ModelCheck>();

        public TubeVerifier()
        {
            _checks.Add(Check_Material);
            _checks.Add(Check_Length);
            _checks.Add(Check_Null);
        }

        /// <summary>
        /// Uses a fresh collection, so the tube is valid only if its own checks add nothing.
        /// </summary>
        public bool IsValidTube(Tube tube)
        {
            ModelVerifyResults results = new ModelVerifyResults();
            VerifyTube(tube, results);
            return results.Count == 0;
        }

        /// <summary>
        /// VerifyTube catches its own exceptions, so this catch only sees failures of the loop
        /// itself, such as an element that is null or not a Tube, and the remaining tubes are then
        /// skipped.
        /// </summary>
        public void VerifyTubes(IEnumerable tubes, ModelVerifyResults results)
        {
            try
            {
                foreach (Tube tube in tubes)
                {
                    if (!tube.IsUserDefined)
                        VerifyTube(tube, results);
                }
            }
            catch (Exception ex)
            {
                results.Add(new ModelVerifyResult(null, ModelErrorType.Panic, ex.ToString()));
            }
        }

        /// <summary>
        /// A throwing check ends this tube's run: later checks are skipped and one Panic result
        /// records the exception text.
        /// </summary>
        public void VerifyTube(Tube tube, ModelVerifyResults results)
        {
            try
            {
                foreach (ModelCheck checkFunction in _checks)
                {
                    checkFunction(tube, results);
                }
            }
            catch (Exception ex)
            {
                results.Add(new ModelVerifyResult(null, ModelErrorType.Panic, ex.ToString()));
            }
        }

        private int Check_Null(object subject, ModelVerifyResults results)
        {
            if (subject == null)
            {
                results.Add(new ModelVerifyResult(subject, ModelErrorType.Fatal, ModelErrorKind.Null, "Tube == null"));
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Reports at most one length problem: too short is flagged at Point(0), otherwise too long
        /// at Point(1); returns the number of results added, 0 or 1.
        /// </summary>
        private int Check_Length(object subject, ModelVerifyResults results)
        {
            Tube? tube = subject as Tube;
            Project project = tube!.Project;
            if (tube.IsUserDefined)
                return 0;

            double tubeLenMax = tube.MaterialDescription.TubeLenMax;
            double tubeLenMin = tube.MaterialDescription.TubeLenMin;
            int count = 0;
            if (tube.Length < tubeLenMin)
            {
                results.Add(
                    new ModelVerifyResult(
                    subject,
                    ModelErrorType.Recoverable,
                    ModelErrorKind.Dimension,
                    string.Format("{0} {1}", TR.Translate("Minimum lenght of tube ="), tubeLenMin),
                    tube.Point(0)));
                count++;
            }
            else
                if (tube.Length > tubeLenMax)
            {
                results.Add(
                    new ModelVerifyResult(
                    subject,
                    ModelErrorType.Recoverable,
                    ModelErrorKind.Dimension,
                    string.Format("{0} {1}", TR.Translate("Maximum lenght of tube ="), tubeLenMax),
                    tube.Point(1)));
                count++;
            }

            return count;
        }

        /// <summary>
        /// Returns up to 2: one for a tube shorter than TubeLenMin, which Check_Length also
        /// reports, so a short tube yields two entries, and one for an unavailable material, whose
        /// AvailDate goes into the message.
        /// </summary>
        private int Check_Material(object subject, ModelVerifyResults results)
        {
            int total = 0;
            Tube tube = (subject as Tube)!;

            if (tube.IsUserDefined)
                return 0;

            MaterialDescription material = tube.MaterialDescription;
            if (tube.Length < material.TubeLenMin)
            {
                results.Add(
                    new ModelVerifyResult(
                    tube,
                    ModelErrorType.Recoverable,
                    ModelErrorKind.Dimension,
                    string.Format("{0} {1} Lenght: {2} at: {3}",
                    TR.Translate("Minimumlenght of"),
                    tube,
                    tube.Length,
                    OCUtils.PointToStr(tube.Point(0))),
                    tube.Point(0)));
                total++;
            }

            if (!material.Available)
            {
                results.Add(
                    new ModelVerifyResult(
                    tube,
                    ModelErrorType.Recoverable,
                    ModelErrorKind.NotAvailable,
                    string.Format("{0} {1} {2} {3}",
                    TR.Translate("Material of tube"),
                    tube,
                    TR.Translate("not available:"),
                    material.AvailDate),
                    tube.Point(0)));
                total++;
            }

            return total;
        }
    }
    public class ProjectVerifier
    {
        private List<ModelCheck> _checks = new List<ModelCheck>();

        public ProjectVerifier()
        {
            _checks.Add(Check_Null);
            _checks.Add(Check_HasTubes);
            _checks.Add(Check_Tubes);
            _checks.Add(Check_DuplicateTubes);
            _checks.Add(Check_Contours);
        }

        /// <summary>
        /// True only when no check added any entry, so even a Recoverable result makes the project
        /// invalid.
        /// </summary>
        public bool IsValidProject(Project project)
        {
            ModelVerifyResults results = new ModelVerifyResults();
            VerifyProject(project, results);
            return results.Count == 0;
        }

        /// <summary>
        /// VerifyProject catches its own exceptions, so this catch only sees failures of
        /// enumerating the sequence, after which later projects are skipped.
        /// </summary>
        public void VerifyProjects(IEnumerable<Project> projects, ModelVerifyResults results)
        {
            try
            {
                foreach (Project project in projects)
                {
                    VerifyProject(project, results);
                }
            }
            catch (Exception ex)
            {
                results.Add(new ModelVerifyResult(null, ModelErrorType.Panic, ex.ToString()));
            }
        }

        public void VerifyProject(Project project, ModelVerifyResults results)
        {
            try
            {
                // A negative return ends this project's run: a null or non-Project subject stops
                // before anything dereferences it, and a project without tubes skips the tube,
                // duplicate and contour checks.
                foreach (ModelCheck checkFunction in _checks)
                {
                    if (checkFunction(project, results) < 0)
                        break;
                }
            }
            catch (Exception ex)
            {
                results.Add(new ModelVerifyResult(null, ModelErrorType.Panic, ex.ToString()));
            }
        }

        /// <summary>
        /// Because of the as cast, any subject that is not a Project is reported the same way as
        /// null.
        /// </summary>
        private int Check_Null(object subject, ModelVerifyResults results)
        {
            Project? project = subject as Project;
            if (project == null)
            {
                results.Add(new ModelVerifyResult(project, ModelErrorType.Fatal, ModelErrorKind.Null, TR.Translate("Project == null")));
                return -1;
            }
            else
            {
                return 0;
            }
        }

        private int Check_HasTubes(object subject, ModelVerifyResults results)
        {
            Project? project = subject as Project;
            if (project!.GetAllTubes().Length == 0)
            {
                results.Add(new ModelVerifyResult(project, ModelErrorType.Recoverable, ModelErrorKind.Empty, TR.Translate("Project is empty")));
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Compares each unordered pair once (j starts at i + 1); &amp;&amp; binds tighter than ||,
        /// so tubes match when their endpoints agree in the same or reversed order. Example: tubes
        /// (P,Q) and (Q,P) match on the second line; three identical tubes form three pairs and add
        /// three results. Returns the number added.
        /// </summary>
        private int Check_DuplicateTubes(object subject, ModelVerifyResults results)
        {
            int before = results.Count;

            Project project = (subject as Project)!;

            for (int i = 0; i < project.TubeCount; i++)
            {
                Tube tube = project.GetTubeByIndex(i);
                for (int j = i + 1; j < project.TubeCount; j++)
                {
                    Tube tube2 = project.GetTubeByIndex(j);
                    if (OCUtils.EqualPoint(tube.Point(0), tube2.Point(0)) && OCUtils.EqualPoint(tube.Point(1), tube2.Point(1)) ||
                        OCUtils.EqualPoint(tube.Point(1), tube2.Point(0)) && OCUtils.EqualPoint(tube.Point(0), tube2.Point(1)))
                    {
                        ModelVerifyResult verifyResult =
                            new ModelVerifyResult(
                            project,
                            ModelErrorType.Recoverable,
                            ModelErrorKind.Empty,
                            TR.Translate("Duplicate tubes found"),
                            tube.Point(0));
                        results.Add(verifyResult);
                    }
                }
            }

            int after = results.Count;

            return after - before;
        }

        /// <summary>
        /// Returns how many results the TubeVerifier added; that count is never negative, so later
        /// checks still run.
        /// </summary>
        private int Check_Tubes(object subject, ModelVerifyResults results)
        {
            Project? project = subject as Project;

            int before = results.Count;

            TubeVerifier tubeVerifier = new TubeVerifier();
            tubeVerifier.VerifyTubes(project!.GetAllTubes(), results);

            int after = results.Count;

            return after - before;
        }

        /// <summary>
        /// Adds one result per non-user-defined tube whose TubeHoles is null, and returns 0 whether
        /// or not it added any.
        /// </summary>
        private int Check_Contours(object subject, ModelVerifyResults results)
        {
            Project project = (subject as Project)!;
            foreach (Tube tube in project.GetAllTubes())
            {
                if (!tube.IsUserDefined)
                {
                    if (tube.TubeHoles == null)
                    {
                        string msg = TR.Translate("Contours need to be calculated") + " " + tube.Name;
                        results.Add(
                            new ModelVerifyResult(
                            tube,
                            ModelErrorType.Recoverable,
                            ModelErrorKind.Contour,
                            msg,
                            tube.Point(0)));
                    }
                }
            }

            return 0;
        }
    }
}
