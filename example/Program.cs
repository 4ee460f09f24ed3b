// The XSLT host's part: runs a stylesheet (args[0]) over an XML document (args[1])
// with Script1 as the object behind its script namespace, and writes the result.
using System;
using System.Xml.Xsl;
using System.Xml.Xsl.CompiledQuery;

XslCompiledTransform transform = new XslCompiledTransform();
transform.Load(args[0]);
XsltArgumentList arguments = new XsltArgumentList();
// The stylesheet's calls in this namespace go to Script1's public methods, such as intToString.
arguments.AddExtensionObject("urn:SzablonPodgladu", new Script1());
transform.Transform(args[1], arguments, Console.Out);
