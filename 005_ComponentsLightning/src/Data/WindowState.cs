/*
 * Window states carried by view updates; Progress is the only member and therefore also the
 * default.
 */
using System;

namespace ComponentsLightning.Data;

public enum WindowState
{
    Progress,
}
