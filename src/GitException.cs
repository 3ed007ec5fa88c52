/*
 * An invalid-operation exception that carries an integer exit code beside its message.
 */
using System;

public class GitException : InvalidOperationException {
    public readonly int ExitCode;

    public GitException (int exitCode, string errors) : base(errors)
    {
        this.ExitCode = exitCode;
    }
}
