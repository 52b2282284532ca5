#!/bin/sh
# Demo installer served by the update stand-in: records that it ran and with which arguments.
echo "$(date '+%F %T') installer ran: $*" >> "${TMPDIR:-/tmp}/misato-demo-install.log"
