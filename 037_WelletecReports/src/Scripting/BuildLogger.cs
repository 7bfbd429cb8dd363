/*
 * Collects the errors and warnings of an MSBuild build as one-line strings in two lists.
 * Initialize subscribes to the event source's ErrorRaised and WarningRaised events, and Shutdown
 * removes both handlers. Every event raised between those calls is formatted and appended to
 * Errors or Warnings.
 */
using Microsoft.Build.Framework;
using System;
using System.Collections.Generic;
using System.IO;

namespace Welletec.Reports.Scripting
{
	internal class BuildLogger : ILogger
	{
		private readonly string _SourcesPath;
		private IEventSource _Source;

		public BuildLogger(string sourcesPath)
		{
			// The directory must already exist when the logger is created; otherwise an
			// ArgumentException is thrown whose message is the parameter name.
			if (string.IsNullOrEmpty(sourcesPath) || !Directory.Exists(sourcesPath))
				throw new ArgumentException(nameof(sourcesPath));

			_SourcesPath = sourcesPath;
			Errors = new List<string>();
			Warnings = new List<string>();
		}

		public List<string> Errors { get; }

		public List<string> Warnings { get; }

		public string Parameters { get { return string.Empty; } set { } }

		/// <summary>
		/// Both setters discard assigned values, so MSBuild always sees Detailed verbosity and
		/// empty parameters.
		/// </summary>
		public LoggerVerbosity Verbosity { get { return LoggerVerbosity.Detailed; } set { } }

		public void Initialize(IEventSource eventSource)
		{
			_Source = eventSource;
			_Source.ErrorRaised += OnErrorRaised;
			_Source.WarningRaised += OnWarningRaised;
		}

		public void Shutdown()
		{
			if (_Source != null)
			{
				_Source.WarningRaised -= OnWarningRaised;
				_Source.ErrorRaised -= OnErrorRaised;
				_Source = null;
			}
		}

		private void OnErrorRaised(object sender, BuildErrorEventArgs args)
		{
			Errors.Add(CreateScriptBuildingEvent(args.Code, args.File, args.LineNumber, args.ColumnNumber, args.EndLineNumber, args.EndColumnNumber, args.Message));
		}

		private void OnWarningRaised(object sender, BuildWarningEventArgs args)
		{
			Warnings.Add(CreateScriptBuildingEvent(args.Code, args.File, args.LineNumber, args.ColumnNumber, args.EndLineNumber, args.EndColumnNumber, args.Message));
		}

		private string CreateScriptBuildingEvent(string code, string file, int lineNumber, int columnNumber, int endLineNumber, int endColumnNumber, string message)
		{
			return $"{code}: {file} ({lineNumber}): {message}";
		}
	}
}
