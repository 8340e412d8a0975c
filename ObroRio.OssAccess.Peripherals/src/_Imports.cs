global using System;
global using System.Collections.Generic;

global using System.Threading.Tasks;

// Microsoft
global using Microsoft.AspNetCore.Components;
global using Microsoft.Extensions.DependencyInjection;
