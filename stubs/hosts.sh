#!/usr/bin/env bash
# Points the servers' host names at this machine, where the stand-in server plays them.
grep -q ' www.simtracker.example$' /etc/hosts || echo '127.0.0.1 www.simtracker.example' >> /etc/hosts
grep -q ' www.lobby.example$' /etc/hosts || echo '127.0.0.2 www.lobby.example' >> /etc/hosts
