<?xml version="1.0" encoding="utf-8"?>
<!-- OPML to an HTML page: the head's title, then the outlines as a nested list. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8"/>
	<xsl:template match="/opml">
		<html>
			<head>
				<title><xsl:value-of select="head/title"/></title>
			</head>
			<body>
				<h1><xsl:value-of select="head/title"/></h1>
				<xsl:apply-templates select="body"/>
			</body>
		</html>
	</xsl:template>
	<xsl:template match="body|outline">
		<xsl:if test="outline">
			<ul>
				<xsl:for-each select="outline">
					<li>
						<a href="{@xmlUrl}"><xsl:value-of select="@text"/></a>
						<xsl:apply-templates select="."/>
					</li>
				</xsl:for-each>
			</ul>
		</xsl:if>
	</xsl:template>
</xsl:stylesheet>
