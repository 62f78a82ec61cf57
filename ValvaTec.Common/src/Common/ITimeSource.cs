/*
 * Abstracts reading the current time so a controllable clock can be substituted.
 */
using System;
namespace ValvaTec.Common
{
    public interface ITimeSource
    {
        DateTime Now();
    }
}
