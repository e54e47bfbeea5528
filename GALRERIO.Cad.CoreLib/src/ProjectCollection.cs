/*
 * Keeps the loaded projects in a list, along with one active project. Setting ActiveProject raises
 * BeforeActiveprojectChanged and then ActiveprojectChanged, and does so only when the value
 * actually changes. Adding a project whose file name matches an existing one, ignoring case,
 * replaces the old entry. Removing a project never changes ActiveProject.
 */
using System;
using System.Collections.Generic;
using GALRERIO.Cad.Logger;

namespace GALRERIO.Cad.CoreLib
{
	public class ProjectCollection
	{
		public event EventHandler BeforeActiveprojectChanged;
		public event EventHandler ActiveprojectChanged;

		private Project _activeProject;

		private List<Project> _projectList;

		public ProjectCollection()
		{
			_activeProject = null;
			_projectList = new List<Project>();
		}

		public Project ActiveProject
		{
			get { return _activeProject; }
			set
			{
				// The before event runs while the old project is still readable through
				// ActiveProject.
				if (_activeProject != value)
				{
					if (BeforeActiveprojectChanged != null)
					{
						BeforeActiveprojectChanged(this, EventArgs.Empty);
					}
					_activeProject = value;
					if (ActiveprojectChanged != null)
					{
						ActiveprojectChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public Project NewProject()
		{
			Project p = new Project();
			AddProject(p);
			// The project is added before it is activated, so event handlers already find it in
			// the list.
			ActiveProject = p;
			Logger.Logger.LogDebugMessage("New project created");
			return ActiveProject;
		}

		public void RemoveAllProjects()
		{
			while (_projectList.Count > 0)
			{
				RemoveProject(_projectList[0]);
			}
		}

		/// <summary>
		/// Removes the project from the list only, and does nothing on null; ActiveProject keeps
		/// pointing at it if it was active.
		/// </summary>
		public void RemoveProjectDontDisconnect(Project p)
		{
			if (p == null) return;
			if (_projectList.Contains(p))
			{
				_projectList.Remove(p);
			}
		}

		public void RemoveProject(Project p)
		{
			if (_projectList.Contains(p))
			{
				_projectList.Remove(p);
			}
		}

		public bool ExistProject(string filename)
		{
			return (GetProject(filename) != null);
		}

		public Project GetProject(string filename)
		{
			// A null or empty name never matches, and the first case-insensitive match is
			// returned.
			if (string.IsNullOrEmpty(filename)) return null;
			foreach (Project project in _projectList)
			{
				if (project.FileName.Equals(filename, StringComparison.OrdinalIgnoreCase))
				{
					return project;
				}
			}
			return null;
		}

		public void AddProject(Project p)
		{
			// Projects with an empty file name are always added, so several of them can coexist.
			if (!string.IsNullOrEmpty(p.FileName) && ExistProject(p.FileName))
			{
				// Remove old project
				RemoveProject(GetProject(p.FileName));
			}
			_projectList.Add(p);
		}

		public Project LoadProject(string fileName)
		{
			Project p = new Project();
			// A project that fails to load is not added, and the caller gets null.
			if (p.Load(fileName))
			{
				AddProject(p);
				return p;
			}
			return null;
		}
	}
}
