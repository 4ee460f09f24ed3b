<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:user="urn:SzablonPodgladu" exclude-result-prefixes="user">
  <xsl:output method="html" indent="no"/>
  <xsl:template match="/podglad">
    <html><body><table>
      <xsl:for-each select="pozycja">
        <tr>
          <td><xsl:value-of select="user:PodzielStringi(string(nazwa), 10)" disable-output-escaping="yes"/></td>
          <td><xsl:value-of select="user:intToString(number(kwota))"/></td>
          <td><xsl:value-of select="user:insertBreaks(user:removeTags(string(uwagi)))" disable-output-escaping="yes"/></td>
        </tr>
      </xsl:for-each>
    </table></body></html>
  </xsl:template>
</xsl:stylesheet>
