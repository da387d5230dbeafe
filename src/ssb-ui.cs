/*
 * Lists the situations that a piece of music can be tied to.
 */
using System;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


internal enum
	EMusicAffiliation {
	        Menu, Action, NoAction, Win, Lose, Credits
}
